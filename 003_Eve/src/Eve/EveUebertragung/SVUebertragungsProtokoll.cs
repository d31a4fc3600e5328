/*
 * Builds protocol entries from stored transmissions. It loads every EveMeldeDaten with its
 * DatenSendung, the DatenSendung's transmissions and its Annahmestelle, then flattens the
 * transmissions into one list sorted by Timestamp. Each transmission is turned lazily into a
 * ProtokollEintrag. The helper methods do not take parameters; they all read the current
 * transmission from the _uebertragung field. CreateProtocol sets that field before each GetEintrag
 * call, so the helpers depend on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Quanedex.Entities;
using Eve.DB;
using ExtraStandard;
using ExtraStandard.Extra11;
using ExtraStandard.Extra14;
using log4net;
using NHibernate;
using NHibernate.Linq;

namespace Eve.Uebertragung
{
    using Exception = System.Exception;
    [Obsolete]
    internal class SVUebertragungsProtokoll
    {
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        private EveUebertragung[] _uebertragungen;
        private EveUebertragung _uebertragung;
        private EveQuittungElena[] _elenaQuittungen;

        /// <summary>
        /// The result wraps an iterator, so no query runs until enumeration starts. Each
        /// enumeration reruns CreateProtocol on this same instance and overwrites its fields, so
        /// two enumerations must not be interleaved.
        /// </summary>
        public static IQueryable<ProtokollEintrag> GetProtokoll()
        {
            var protokoll = new SVUebertragungsProtokoll();
            return protokoll.CreateProtocol().AsQueryable();
        }

        /// <summary>
        /// Because this is an iterator, the database work and any rethrown error occur at the first
        /// MoveNext. The entries are built after the DbAction scope has been disposed.
        /// </summary>
        private IEnumerable<ProtokollEintrag> CreateProtocol()
        {
            using (new DbAction(false))
            {
                ISession session = EveMain.SessionFactory.GetCurrentSession();

                try
                {
                    // Fetching DatenSendung twice, each time with a different ThenFetch, loads
                    // both its transmissions and its Annahmestelle in this single query.
                    var meldungen = session.Query<EveMeldeDaten>()
                        .Fetch(x => x.DatenSendung)
                        .ThenFetch(x => x.Uebertragungen)
                        .Fetch(x => x.DatenSendung)
                        .ThenFetch(x => x.Annahmestelle)
                        .ToArray();
                    // Messages without a DatenSendung are dropped. Transmissions from all messages
                    // are merged and sorted oldest first.
                    _uebertragungen = meldungen
                        .Where(x => x.DatenSendung != null)
                        .SelectMany(x => x.DatenSendung.Uebertragungen)
                        .OrderBy(x => x.Timestamp)
                        .ToArray();

                    _elenaQuittungen = session.Query<EveQuittungElena>()
                        .Select(quittungsEintrag => quittungsEintrag)
                        .ToArray();
                }
                catch (Exception ex)
                {
                    // Logged and rethrown unchanged, so the caller's enumeration fails.
                    Log.Error("Fehler beim Erstellen des SV-Protokolls", ex);
                    throw;
                }
            }

            foreach (var uebertragung in _uebertragungen)
            {
                // Must be assigned before GetEintrag, because GetEintrag and the methods it calls
                // read only this field.
                _uebertragung = uebertragung;
                ProtokollEintrag pe = GetEintrag();
                // A null entry means the transmission used another Verfahren, and it is left out
                // of the protocol.
                if (pe != null)
                {
                    yield return pe;
                }
            }

        }

        /// <summary>
        /// Reads the transmission method from the current transmission's DatenSendung.
        /// </summary>
        private EveUebertragungsVerfahren GetUebertragungsVerfahren()
        {
            return _uebertragung.DatenSendung.Verfahren;
        }

        /// <summary>
        /// The procedure abbreviation comes from the MeldeDaten of the current DatenSendung.
        /// </summary>
        private EveMeldeDatenVerfahrensKuerzel GetKuerzel()
        {
            return _uebertragung.DatenSendung.MeldeDaten.VerfahrensKuerzel;
        }

        /// <summary>
        /// Only Http, Email, KomServer and ElsterRplus produce an entry; every other Verfahren
        /// returns null.
        /// </summary>
        private ProtokollEintrag GetEintrag()
        {

            if (_uebertragung == null)
            {
                return null;
            }

            switch (GetUebertragungsVerfahren())
            {
                case EveUebertragungsVerfahren.Http:
                case EveUebertragungsVerfahren.Email:
                case EveUebertragungsVerfahren.KomServer:
                case EveUebertragungsVerfahren.ElsterRplus:
                    break;

                default:
                    GetUebertragungsVerfahren();
                    return null;
            }

            var pe = new ProtokollEintrag();

            var sendung = _uebertragung.DatenSendung;
            var ans = _uebertragung.DatenSendung.Annahmestelle;

            // Http and Email use the Annahmestelle's e-mail address, or an empty string when there
            // is no Annahmestelle. KomServer gets a fixed label, and ElsterRplus gets an empty
            // string.
            switch (GetUebertragungsVerfahren())
            {
                case EveUebertragungsVerfahren.Http:
                case EveUebertragungsVerfahren.Email:
                    pe.AdresseAnnahmestelle = ans != null ? ans.Email : string.Empty;
                    break;

                case EveUebertragungsVerfahren.KomServer:
                    pe.AdresseAnnahmestelle = "Kom-Server";
                    break;

                default:
                    pe.AdresseAnnahmestelle = string.Empty;
                    break;
            }

            pe.Aktion = GetAktion();
            // Without an Annahmestelle, its name and Betriebsnummer stay unset.
            if (ans != null)
            {
                pe.Annahmestelle = ans.Name1;
                pe.BetriebsnummerAnnahmestelle = ans.Betriebsnummer;
            }

            pe.RecordMessageId = sendung.EveDatenSendungId;
            pe.Dateiname = sendung.MeldeDaten.DateiName;
            // Alignment 6 pads with spaces, not zeros, so a DateiNummer of 42 becomes "    42".
            pe.DateiNummer = string.Format("{0,6:D}", sendung.MeldeDaten.DateiNummer);
            pe.Datum = _uebertragung.Timestamp;
            pe.StatusText = _uebertragung.Erfolg ? "OK" : "Fehler";
            pe.TestMerker = sendung.MeldeDaten.TestMerker;
            pe.VerfahrensKuerzel = GetKuerzel();
            pe.Antwort = GetAntwort();
            // Quittiert tests for the matching acknowledgement: QuittungSv for KomServer and
            // QuittungElena for ElsterRplus. For Http and Email it is left null.
            switch (GetUebertragungsVerfahren())
            {
                case EveUebertragungsVerfahren.KomServer:
                    pe.Quittiert = sendung.QuittungSv != null;
                    break;

                case EveUebertragungsVerfahren.ElsterRplus:
                    pe.Quittiert = sendung.QuittungElena != null;
                    break;

                default:
                    pe.Quittiert = null;
                    break;
            }

            return pe;
        }

        /// <summary>
        /// Picks the action text from the Verfahren. Email has one text. Http and KomServer choose
        /// by the abbreviation, and ElsterRplus chooses by the transmission Art together with the
        /// abbreviation. Any unmatched combination returns null.
        /// </summary>
        private string GetAktion()
        {
            EveMeldeDatenVerfahrensKuerzel kürzel = GetKuerzel();
            switch (GetUebertragungsVerfahren())
            {
                case EveUebertragungsVerfahren.Email:
                    return "Versand einer Sofort-Meldung";

                case EveUebertragungsVerfahren.Http:
                case EveUebertragungsVerfahren.KomServer:
                    switch (kürzel)
                    {
                        case EveMeldeDatenVerfahrensKuerzel.AAG:
                            return "Versand eines Erstattungsantrags (AAG)";

                        case EveMeldeDatenVerfahrensKuerzel.BEA:
                            return "Versand einer Beitragserhebung";

                        case EveMeldeDatenVerfahrensKuerzel.BNA:
                            return "Versand eines Beitragsnachweis";

                        case EveMeldeDatenVerfahrensKuerzel.DUA:
                            return "Versand einer DEÜV-Meldung";

                        case EveMeldeDatenVerfahrensKuerzel.EEL:
                            return "Versand eines Antrags auf Entgeltersatzleistung";

                        case EveMeldeDatenVerfahrensKuerzel.ENA:
                            return "Versand eines Entgeltnachweises";

                        case EveMeldeDatenVerfahrensKuerzel.ENR:
                            return "Versand einer Anfrage einer Versicherungsnummer";
                    }

                    break;

                case EveUebertragungsVerfahren.ElsterRplus:
                    // Only ENA and ENR under the two Entgeltnachweis kinds produce text here.
                    switch (_uebertragung.Art)
                    {
                        case EveUebertragungsArt.EntgeltnachweisHttpVersand:
                            if (kürzel == EveMeldeDatenVerfahrensKuerzel.ENA)
                                return "Versand eines Entgeltnachweises";

                            if (kürzel == EveMeldeDatenVerfahrensKuerzel.ENR)
                                return "Versand einer Anfrage einer Versicherungsnummer";
                            break;

                        case EveUebertragungsArt.EntgeltnachweisHttpGenehmigung:
                            if (kürzel == EveMeldeDatenVerfahrensKuerzel.ENA)
                                return "Abruf Verarbeitungsbestätigung für Entgeltnachweise";

                            if (kürzel == EveMeldeDatenVerfahrensKuerzel.ENR)
                                return "Abruf Verarbeitungsbestätigung für Anfrage einer Versicherungsnummer";
                            break;
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// Only failed Email, KomServer or Http transmissions can yield text. Daten2 is parsed as
        /// an eXTra error document, and the texts of its flags are joined with CRLF, so flags "A"
        /// and "B" give "A\r\nB". Any parse failure ends in null.
        /// </summary>
        private string GetAntwort()
        {
            string fehler = null;
            EveUebertragungsVerfahren verfahren = GetUebertragungsVerfahren();
            switch (verfahren)
            {
                case EveUebertragungsVerfahren.Email:
                case EveUebertragungsVerfahren.KomServer:
                case EveUebertragungsVerfahren.Http:
                    if (!_uebertragung.Erfolg)
                    {
                        try
                        {
                            // The stored text is turned back into bytes with the eXTra default
                            // encoding before it is deserialized.
                            byte[] buffer = ExtraStandard.ExtraUtilities.DefaultExtraEncoding.GetBytes(_uebertragung.Daten2);
                            try
                            {
                                var fehlerLst = ExtraStandard.ExtraUtilities.Deserialize<ExtraStandard.Extra11.ExtraErrorType>(buffer);
                                fehler = string.Join("\r\n", fehlerLst.ResponseDetails.Report.Flag.Select(x => x.Text.Value));
                            }
                            catch
                            {
                                // Falls back to the Extra14 layout, where Report sits directly on
                                // the error instead of under ResponseDetails.
                                try
                                {
                                    var fehlerLst = ExtraStandard.ExtraUtilities.Deserialize<ExtraStandard.Extra14.ExtraErrorType>(buffer);
                                    fehler = string.Join("\r\n", fehlerLst.Report.Flag.Select(x => x.Text.Value));
                                }
                                catch
                                {
                                    var fehlerLst = ExtraStandard.ExtraUtilities.Deserialize<ExtraStandard.Extra14.ExtraErrorType>(buffer);
                                    fehler = string.Join("\r\n", fehlerLst.Report.Flag.Select(x => x.Text.Value));
                                }
                            }

                            if (fehler != null)
                            {
                                // Switching to KomServer routes the Http case into the branch that
                                // returns the text; otherwise Http would always return null.
                                verfahren = EveUebertragungsVerfahren.KomServer;
                            }
                        }
                        catch
                        { }
                    }
                    break;
            }

            switch (verfahren)
            {
                // ElsterRplus entries never carry an answer.
                case EveUebertragungsVerfahren.ElsterRplus:
                    return null;

                case EveUebertragungsVerfahren.KomServer:
                case EveUebertragungsVerfahren.Email:
                    if (fehler != null)
                        return fehler;

                    break;
            }

            return null;
        }
    }
}
