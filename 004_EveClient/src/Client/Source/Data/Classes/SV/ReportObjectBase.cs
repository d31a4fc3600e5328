/*
 * Turns a stored social-insurance message batch into a version-specific report object and, record
 * by record, into version-specific report rows. Create looks up the parsed message for the batch
 * and picks a concrete subclass from static version tables, using the largest registered version
 * not above the requested one. It then builds that subclass through its non-public constructor.
 * The base constructor copies the batch header fields; subclasses then call GetReport with their
 * own type, which filters each record by its message type and uses that type to choose the
 * matching report class. The static tables and type lists are shared by all instances and filled
 * once by the static constructor.
 */
using Quanedex.Entities;
using Eve.MeldeDaten;
using Eve.MeldeDaten.Abtractions;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QUANEDEX.Olump.Data.Classes.SV
{
    public abstract class ReportObjectBase : IReportObject
    {
        /// <summary>
        /// Maps a version key to the DUA report object type; GetReportType compares the keys as
        /// integers, so a key must grow with the version it stands for. The BEA, BNA and UV tables
        /// below work the same way.
        /// </summary>
        private static Dictionary<int, Type> DuaTargets { get; set; }
        private static Dictionary<int, Type> BeaTargets { get; set; }
        private static Dictionary<int, Type> BnaTargets { get; set; }
        private static Dictionary<int, Type> UvlTargets { get; set; }

        static ReportObjectBase()
        {
            DuaTargets = new Dictionary<int, Type>
            {
                { 201601, typeof(V201601.DuaReportObject) },
                { 201701, typeof(V201701.DuaReportObject) },
                { 201801, typeof(V201801.DuaReportObject) },
                { 201907, typeof(V201907.DuaReportObject) },
            };

            BeaTargets = new Dictionary<int, Type>
            {
                { 201601, typeof(V201601.BeaReportObject) },
                { 201701, typeof(V201701.BeaReportObject) },
                { 201801, typeof(V201801.BeaReportObject) },
                { 201907, typeof(V201907.BeaReportObject) },
            };

            // BNA has no 201907 entry, so any version from 201801 on resolves to the 201801 type.
            BnaTargets = new Dictionary<int, Type>
            {
                { 201601, typeof(V201601.BnaReportObject) },
                { 201701, typeof(V201701.BnaReportObject) },
                { 201801, typeof(V201801.BnaReportObject) },

            };

            // UV has a single entry: versions below 201701 find no type, and any later version
            // resolves to this one.
            UvlTargets = new Dictionary<int, Type>
            {
                { 201701, typeof(V201701.UvlReportObject) },
            };
        }

        /// <summary>
        /// Record types accepted for BNA. The builders test the exact runtime type with Contains,
        /// so a record whose type is not listed, including a derived type, is rejected.
        /// </summary>
        private static readonly IReadOnlyCollection<Type> _bnaTypes = new List<Type>
        {
            typeof(SocialInsurance.Germany.Messages.Pocos.BNA.BW0211),
            typeof(SocialInsurance.Germany.Messages.Pocos.BNA.BW0212)
        };

        private static readonly IReadOnlyCollection<Type> _beaTypes = new List<Type>
        {
            typeof(SocialInsurance.Germany.Messages.Pocos.DSBE0201),
            typeof(SocialInsurance.Germany.Messages.Pocos.DSBE03),
            typeof(SocialInsurance.Germany.Messages.Pocos.DSBE04),
        };

        private static readonly IReadOnlyCollection<Type> _duaTypes = new List<Type>
        {
            typeof(SocialInsurance.Germany.Messages.Pocos.DSME0301),
            typeof(SocialInsurance.Germany.Messages.Pocos.DSME04),
            typeof(SocialInsurance.Germany.Messages.Pocos.DSME05),
        };

        private static readonly IReadOnlyCollection<Type> _uvTypes = new List<Type>
        {
            typeof(SocialInsurance.Germany.Messages.Pocos.UV.DSLN0101)
        };

        /// <summary>
        /// The constructor is looked up with NonPublic | Instance binding only, so each subclass
        /// must declare a non-public constructor taking (ISession, EveMeldeDaten, message info) in
        /// that order; a public constructor would not be found. The result is cast with as, so a
        /// created object that is not a ReportObjectBase comes back as null.
        /// </summary>
        public static ReportObjectBase Create(ISession session, EveMeldeDaten meldeDaten, int version)
        {
            var info = Eve.EveMain.Instance.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            var erstelldatum = info.Vorlaufsaetze.First().Erstellungsdatum.Date;
            var key = GetReportType(meldeDaten.VerfahrensKuerzel, version);
            object[] args = new object[] { session, meldeDaten, info };
            var result = Activator.CreateInstance(key, BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
            return result as ReportObjectBase;
        }

        /// <summary>
        /// Returns the registered type with the largest key not above the given version. Example:
        /// DUA with 201812 keeps 201601, 201701 and 201801 and returns the 201801 type, while
        /// 201907 or later returns the 201907 type. When no key is low enough, Max on the empty
        /// sequence throws and the catch returns null; procedures without a table also get null.
        /// </summary>
        private static Type GetReportType(EveMeldeDatenVerfahrensKuerzel method, int key)
        {
            try
            {
                switch (method)
                {
                    case EveMeldeDatenVerfahrensKuerzel.DUA:
                        var sKeyDua = DuaTargets.Where(x => x.Key <= key).Max(x => x.Key);
                        return DuaTargets[sKeyDua];
                    case EveMeldeDatenVerfahrensKuerzel.BNA:
                        var sKeyBna = BnaTargets.Where(x => x.Key <= key).Max(x => x.Key);
                        return BnaTargets[sKeyBna];
                    case EveMeldeDatenVerfahrensKuerzel.BEA:
                        var sKeyBea = BeaTargets.Where(x => x.Key <= key).Max(x => x.Key);
                        return BeaTargets[sKeyBea];
                    case EveMeldeDatenVerfahrensKuerzel.UV:
                        var sKeyUv = UvlTargets.Where(x => x.Key <= key).Max(x => x.Key);
                        return UvlTargets[sKeyUv];
                    default:
                        return null;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// Copies the batch header fields. meldeDaten and its DatenSendung must be present, while a
        /// missing Mandant only leaves MandantId null.
        /// </summary>
        protected ReportObjectBase(EveMeldeDaten meldeDaten, bool isTest)
        {
            IsTest = isTest;
            Methode = meldeDaten.VerfahrensKuerzel;
            AbsenderBN = meldeDaten.AbsenderBN;
            AbsenderName = meldeDaten.AbsenderName;
            Anzahl = meldeDaten.Anzahl;
            Beschreibung = meldeDaten.Beschreibung;
            DateiName = meldeDaten.DateiName;
            DateiNummer = meldeDaten.DateiNummer;
            VersandStatus = meldeDaten.DatenSendung.VersandStatus;
            ReceiverMessageId = meldeDaten.DatenSendung.ReceiverMessageId;
            ResponseImportedByOffice = meldeDaten.DatenSendung.ResponseImportedByOffice;
            EmpfaengerBN = meldeDaten.EmpfaengerBN;
            EmpfaengerName = meldeDaten.EmpfaengerName;
            ErstellDatum = meldeDaten.ErstellDatum;
            EveMeldeDatenId = meldeDaten.EveMeldeDatenId;
            MandantId = meldeDaten.Mandant?.Id;
            ProduktName = meldeDaten.ProduktName;
            ProduktVersion = meldeDaten.ProduktVersion;
            var tickets = new List<string>();
            // Copying the transfer tickets is guarded: if enumerating them throws, the list is
            // replaced by an empty one, so a partly filled list is never kept and TransferTickets
            // is never null.
            try
            {
                if (meldeDaten.TransferTickets.Any())
                {
                    foreach (var ticket in meldeDaten.TransferTickets)
                    {
                        tickets.Add(ticket);
                    }
                }
            }
            catch
            {
                tickets = new List<string>();
            }
            TransferTickets = tickets;
        }

        /// <summary>
        /// Set by subclasses after GetReport to show whether any record produced a report.
        /// </summary>
        public bool HasMessages { get; protected internal set; }
        public bool IsTest { get; protected set; }
        public EveMeldeDatenVerfahrensKuerzel Methode { get; private set; }
        public DateTime? VersandDatum { get; internal set; }

        public string AbsenderBN { get; private set; }
        public string AbsenderName { get; private set; }
        public int Anzahl { get; private set; }
        public string Beschreibung { get; private set; }
        public string DateiName { get; private set; }
        public string DateiNummer { get; private set; }
        public EveVersandStatus VersandStatus { get; private set; }
        public string ReceiverMessageId { get; private set; }
        public bool ResponseImportedByOffice { get; private set; }

        public string EmpfaengerBN { get; private set; }
        public string EmpfaengerName { get; private set; }
        public DateTime ErstellDatum { get; private set; }
        public int EveMeldeDatenId { get; private set; }
        /// <summary> Welcher Mandant hat die Meldedaten verarbeitet. </summary>
        public int? MandantId { get; private set; }
        /// <summary> Gibt an, mit welchem Produkt die Meldung erstellt wurde. </summary>
        public string ProduktName { get; private set; }
        public string ProduktVersion { get; private set; }
        public IReadOnlyCollection<string> TransferTickets { get; private set; }


        /// <summary>
        /// Builds one report per record of the message, choosing the builder by this object's
        /// procedure and passing parent on so the builder can pick the version-specific report
        /// class; subclasses pass their own runtime type. DEUEV, STATUSV and any unlisted procedure
        /// produce no reports, and records a builder rejects are left out. The result can therefore
        /// be shorter than Datensaetze or empty, but it is never null.
        /// </summary>
        protected IReadOnlyCollection<IReport> GetReport(ISession session, Message info, Type parent)
        {
            var result = new List<IReport>();
            foreach (var message in info.Datensaetze)
            {
                IReport report = null;
                switch (Methode)
                {
                    case EveMeldeDatenVerfahrensKuerzel.DUA:
                        report = GetDuaReport(session, message, parent);
                        break;
                    case EveMeldeDatenVerfahrensKuerzel.BNA:
                        report = GetBnaReport(session, message, parent);
                        break;
                    case EveMeldeDatenVerfahrensKuerzel.BEA:
                        report = GetBeaReport(session, message, parent);
                        break;
                    case EveMeldeDatenVerfahrensKuerzel.UV:
                        report = GetUvlReport(session, message, parent);
                        break;
                    case EveMeldeDatenVerfahrensKuerzel.DEUEV:
                        break;
                    case EveMeldeDatenVerfahrensKuerzel.STATUSV:
                        break;
                }
                if (report != null)
                {
                    result.Add(report);
                }
            }
            return result;
        }

        /// <summary>
        /// Records whose exact type is not a DUA type are rejected first. The parent type is then
        /// compared with each table entry: 201601 and 201701 both read DSME0301 records, 201801
        /// reads DSME04 and 201907 reads DSME05. A parent matching none of them yields null.
        /// </summary>
        private IReport GetDuaReport(ISession session, SocialInsurance.Germany.Messages.Pocos.IDatensatz data, Type parent)
        {
            if (!_duaTypes.Contains(data.GetType())) { return null; }

            if (parent == DuaTargets[201601])
            {
                var bnaData = data as SocialInsurance.Germany.Messages.Pocos.DSME0301;
                return new V201601.DsbdDsmeReport(session, bnaData);
            }
            if (parent == DuaTargets[201701])
            {
                var bnaData = data as SocialInsurance.Germany.Messages.Pocos.DSME0301;
                return new V201701.DsbdDsmeReport(session, bnaData);
            }
            if (parent == DuaTargets[201801])
            {
                var duaData = data as SocialInsurance.Germany.Messages.Pocos.DSME04;
                return new V201801.DsbdDsmeReport(session, duaData);
            }
            if (parent == DuaTargets[201907])
            {
                var duaData = data as SocialInsurance.Germany.Messages.Pocos.DSME05;
                return new V201907.DsbdDsmeReport(session, duaData);
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetDuaReport for BEA: 201601 and 201701 read DSBE0201, 201801 reads
        /// DSBE03 and 201907 reads DSBE04. Only the 201601 report is built without the session.
        /// </summary>
        private IReport GetBeaReport(ISession session, SocialInsurance.Germany.Messages.Pocos.IDatensatz data, Type parent)
        {
            if (!_beaTypes.Contains(data.GetType())) { return null; }

            if (parent == BeaTargets[201601])
            {
                var beaData = data as SocialInsurance.Germany.Messages.Pocos.DSBE0201;
                return new V201601.BeaReport(beaData);
            }
            if (parent == BeaTargets[201701])
            {
                return new V201701.BeaReport(session, data as SocialInsurance.Germany.Messages.Pocos.DSBE0201);
            }
            if (parent == BeaTargets[201801])
            {
                var beaData = data as SocialInsurance.Germany.Messages.Pocos.DSBE03;
                return new V201801.BeaReport(session, beaData);
            }
            if (parent == BeaTargets[201907])
            {
                var beaData = data as SocialInsurance.Germany.Messages.Pocos.DSBE04;
                return new V201907.BeaReport(session, beaData);
            }
            return null;
        }


        /// <summary>
        /// BNA versions 201601 and 201701 read BW0211 and 201801 reads BW0212. There is no 201907
        /// branch because BnaTargets has no such key, and indexing a missing key here would throw.
        /// </summary>
        private IReport GetBnaReport(ISession session, SocialInsurance.Germany.Messages.Pocos.IDatensatz data, Type parent)
        {
            if (!_bnaTypes.Contains(data.GetType())) { return null; }

            if (parent == BnaTargets[201601])
            {
                var bnaData = data as SocialInsurance.Germany.Messages.Pocos.BNA.BW0211;
                return new V201601.BnaReport(bnaData);
            }
            if (parent == BnaTargets[201701])
            {
                var bnaData = data as SocialInsurance.Germany.Messages.Pocos.BNA.BW0211;
                return new V201701.BnaReport(session, bnaData);
            }
            if (parent == BnaTargets[201801])
            {
                var bnaData = data as SocialInsurance.Germany.Messages.Pocos.BNA.BW0212;
                return new V201801.BnaReport(session, bnaData);
            }
            return null;
        }

        /// <summary>
        /// Only the 201701 UV report exists, built from DSLN0101 records.
        /// </summary>
        private IReport GetUvlReport(ISession session, SocialInsurance.Germany.Messages.Pocos.IDatensatz data, Type parent)
        {
            if (!_uvTypes.Contains(data.GetType())) { return null; }


            if (parent == UvlTargets[201701])
            {
                return new V201701.UvlReport(session, data as SocialInsurance.Germany.Messages.Pocos.UV.DSLN0101);
            }

            return null;
        }
    }
}
