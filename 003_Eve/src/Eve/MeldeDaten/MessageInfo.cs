/*
 * Wraps a DSKO-based message file as an EveFileInfo and exposes its preliminary records (VOSZ) and
 * communication record (DSKO) through version-neutral info interfaces. Instances come only from
 * the static factories. One factory adapts an already split MeldeDatensatzDatei through legacy
 * wrappers. The others parse raw data with Message.Read, choose wrappers by record version and
 * derive the procedure from the DSKO, falling back to the file name. Header values such as
 * creation date and sender and receiver numbers are read from the DSKO, and matching a response
 * compares creation dates.
 */
using Quanedex.Elster.Eric;
using Quanedex.Entities;
using Eve.MeldeDaten.Abtractions;
using Eve.MeldeDaten.Archivdruck;
using Eve.Uebertragung;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;
using SocialInsurance.Germany.Messages.Pocos.UV;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eve.MeldeDaten
{
    public class MessageInfo : EveFileInfo
    {
        internal MessageInfo(EveMeldeDatenVerfahrensKuerzel verfahren, string dateiname, byte[] data)
            : base(FilePayloadType.DskoBased, dateiname, data, verfahren)
        {


        }


        public IReadOnlyList<IVoszInfo> Vorlaufsaetze { get; private set; }

        public IDskoInfo Kommunikationssatz { get; private set; }

        public Message Message { get; private set; }

        /// <summary>
        /// Uses the DSKO creation date first, then the last VOSZ; with neither it yields
        /// default(DateTime), i.e. DateTime.MinValue.
        /// </summary>
        public override DateTime Erstellungsdatum => Kommunikationssatz?.Erstellungsdatum ?? Vorlaufsaetze?.LastOrDefault()?.Erstellungsdatum ?? default(DateTime);

        /// <summary>
        /// These header values are null when the message has no DSKO, because CreateDsko returns
        /// null in that case.
        /// </summary>
        public override string EmpfaengerBetriebsnummer => Kommunikationssatz?.BetriebsnummerEmpfaenger;

        public override string AbsenderBetriebsnummer => Kommunikationssatz?.BetriebsnummerAbsender;

        public override string AbsenderName => Kommunikationssatz?.Ersteller;

        /// <summary>
        /// Recomputed on every access; Any stops at the first DBFE record with errors.
        /// </summary>
        public override bool ContainsAnyErrors => TransferUtilities.GetDbfeRecordsWithErrors(this).Any();


        public static MessageInfo Create(MeldeDatensatzDatei mdd)
        {
            var dsko = mdd.DatensatzDsko;
            // The parsed Message and the legacy wrappers both come from the same Datensatz bytes,
            // so they describe the same content.
            return new MessageInfo((EveMeldeDatenVerfahrensKuerzel)mdd.VerfahrensKuerzel, mdd.FileName, mdd.Datensatz)
            {
                Vorlaufsaetze = mdd.DatensaetzeVosz.Select(x => new VoszInfoLegacy(x)).ToList(),
                Kommunikationssatz = new DskoInfoLegacy(dsko),
                Message = Message.Read(mdd.Datensatz)
            };
        }


        /// <exception cref="NotSupportedException">Die Meldung enthält keinen unterstützten Vorlaufsatz.</exception>
        public static MessageInfo GetFile(EveMeldeDaten transmissionData)
        {
            var meldung = Message.Read(transmissionData.Daten);
            // A non-null VerfahrensKuerzel from the transmission data makes Create skip procedure
            // detection entirely.
            return Create(meldung, transmissionData.DateiName, transmissionData.VerfahrensKuerzel);
        }


        /// <exception cref="NotSupportedException">Die Meldung hat eine nicht unterstützte Version des Kommunikationssatzes.</exception>
        /// <exception cref="NotSupportedException">Wenn der Vorlaufsatz nicht unterstützt wird.</exception>
        /// <exception cref="NotSupportedException">Das Verfahren konnte nicht anhand der Message ermittelt werden.</exception>
        public static MessageInfo Create(Message message, string fileName, EveMeldeDatenVerfahrensKuerzel? verfahren = default)
        {
            var dsko = CreateDsko(message);
            var vosz = CreateVosz(message);
            // The procedure is resolved in this order: the explicit argument, then DSKO-based
            // detection (null without a DSKO), then the file name, which throws if it cannot be
            // parsed. vosz.First() cannot fail because CreateVosz throws on an empty list. For
            // example, with verfahren null and DSKO Verfahren "DEUEV" the result is DEUEV and the
            // file name is not consulted.
            return new MessageInfo(verfahren ?? DetermineMethod(vosz.First(), dsko, message) ?? DetermineMethod(fileName), fileName, EveConvert.MessageEncoding.GetBytes(message.SourceData))
            {
                Vorlaufsaetze = vosz,
                Kommunikationssatz = dsko,
                Message = message
            };
        }


        public override bool MatchesResponse(EveFileInfo response)
        {
            if (!(response is MessageInfo messageInfo))
                return false;

            // DSKO dates are compared only when both sides have one; otherwise the last VOSZ of
            // each side decides.
            if (Kommunikationssatz != null && messageInfo.Kommunikationssatz != null)
                return messageInfo.Kommunikationssatz.Erstellungsdatum == Kommunikationssatz.Erstellungsdatum;

            var vosz = Vorlaufsaetze.Last();
            var responseVosz = messageInfo.Vorlaufsaetze.Last();

            return vosz.Erstellungsdatum == responseVosz.Erstellungsdatum;
        }


        public override string GetMessageId()
        {
            var lastVosz = Vorlaufsaetze.LastOrDefault();

            // Takes the file number from the last VOSZ and uses the base Dateinummer only when
            // there is no VOSZ.
            var name = new MessageFileName(
                istTest: IstTest,
                method: Verfahren,
                dateinummer: lastVosz?.Dateinummer ?? Dateinummer);
            return name.NameWithoutExtension;
        }


        /// <exception cref="NotSupportedException">Die Meldung hat eine nicht unterstützte Version des Kommunikationssatzes.</exception>
        static IDskoInfo CreateDsko(Message message)
        {
            // A null result here later makes DetermineMethod return null and leaves the header
            // properties null.
            if (!message.HatKommunikationssatz)
            {
                return null;
            }

            // Version 02 is checked first, so it wins if both versions are set.
            if (!(message.KommunikationV02 is null))
            {
                return new DskoInfo02(message.KommunikationV02);
            }
            if (!(message.KommunikationV04 is null))
            {
                return new DskoInfo04(message.KommunikationV04);
            }

            throw new NotSupportedException();
        }


        /// <exception cref="NotSupportedException">Wenn der Vorlaufsatz nicht wie erwartet vorhanden ist.</exception>
        static IReadOnlyList<IVoszInfo> CreateVosz(Message message)
        {
            var voszInfoList = new List<IVoszInfo>();

            // Only VOSZ, VOSZ05 and VOSZ06 pass the filter, in message order, so the cast in the
            // else branch always succeeds.
            foreach (var x in message.Datensaetze.Where(x => x is VOSZ || x is VOSZ05 || x is VOSZ06))
            {
                if (x is VOSZ vosz)
                {
                    voszInfoList.Add(new VoszInfo01(vosz));
                }
                else if (x is VOSZ05 vosz05)
                {
                    voszInfoList.Add(new VoszInfoBna05(vosz05));
                }
                else
                {
                    var vosz06 = (VOSZ06)x;
                    voszInfoList.Add(new VoszInfoBna06(vosz06));
                }
            }

            // At least one VOSZ is required; Create relies on this for vosz.First().
            if (voszInfoList.Count == 0)
            {
                throw new NotSupportedException();
            }

            return voszInfoList;
        }


        /// <exception cref="NotSupportedException">Wenn es den Dateinamen nicht als Meldedateiname versteht.</exception>
        static EveMeldeDatenVerfahrensKuerzel DetermineMethod(string fileName)
        {
            if (!MessageFileName.TryParse(fileName, out var name))
            {
                throw new NotSupportedException(
                    $"Das Verfahren konnte nicht anhand des Dateinamens {fileName} erkannt werden.");
            }

            // Matches the method text case-insensitively; Enum.Parse throws ArgumentException when
            // the text names no member.
            return (EveMeldeDatenVerfahrensKuerzel)Enum.Parse(typeof(EveMeldeDatenVerfahrensKuerzel), name.Method, ignoreCase: true);
        }


        /// <exception cref="NotSupportedException">Wenn das Verfahren gar nicht vorhanden ist.</exception>
        static EveMeldeDatenVerfahrensKuerzel? DetermineMethod(IVoszInfo voszInfo, IDskoInfo dskoInfo, Message message)
        {
            // Returning null lets Create fall back to the file name.
            if (dskoInfo is null)
                return null;

            switch (dskoInfo.Verfahren)
            {
                case "BWNAC":
                    return EveMeldeDatenVerfahrensKuerzel.BNA;
                case "AAGER":
                    // AAGER is split by whether any DSRAV01 records exist.
                    return message.DSRAV01.Any()
                        ? EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung
                        : EveMeldeDatenVerfahrensKuerzel.AAG;
                case "BVBEI":
                    return EveMeldeDatenVerfahrensKuerzel.BEA;
                case "DEUEV":
                    return EveMeldeDatenVerfahrensKuerzel.DEUEV;
                case "ELENA":
                    // ELENA and UVSDD cannot be resolved from the DSKO alone, so the VOSZ
                    // Verfahrensmerkmal decides.
                    switch (voszInfo.Verfahrensmerkmal)
                    {
                        case "AGELE":
                            return EveMeldeDatenVerfahrensKuerzel.ENA;
                        case "AGENR":
                            return EveMeldeDatenVerfahrensKuerzel.ENR;
                        default:
                            throw new NotSupportedException($"Das Verfahrensmerkmal {voszInfo.Verfahrensmerkmal} ist unbekannt.");
                    }
                case "UVSDD":
                    switch (voszInfo.Verfahrensmerkmal)
                    {
                        case "UNUVS":
                            return EveMeldeDatenVerfahrensKuerzel.UVRV;
                        case "UVTUN":
                            return EveMeldeDatenVerfahrensKuerzel.UVSD;
                        default:
                            throw new NotSupportedException($"Das Verfahrensmerkmal {voszInfo.Verfahrensmerkmal} ist unbekannt.");
                    }
                case "UVELN":
                    return EveMeldeDatenVerfahrensKuerzel.UV;
                // An unknown DSKO code throws here instead of falling back to the file name.
                default:
                    throw new NotSupportedException($"Das Verfahren {dskoInfo.Verfahren} ist unbekannt.");
            }
        }
    }
}
