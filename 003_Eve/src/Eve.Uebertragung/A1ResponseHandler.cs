using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.RvBea.Abstractions;
using Quanedex.RvBea.A1.Abstractions;
using Eve.MeldeDaten;
using ISession = NHibernate.ISession;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Verarbeitet die Rückmeldungen zu A1-Anträgen (Bewilligung, Ablehnung, Verarbeitungsergebnis).
    /// </summary>
    public class A1ResponseHandler : RvBeaResponseHandler
    {
        private static readonly EveMeldeDatenVerfahrensKuerzel[] _verfahren =
        {
            EveMeldeDatenVerfahrensKuerzel.A1,
            EveMeldeDatenVerfahrensKuerzel.meVA1S,
            EveMeldeDatenVerfahrensKuerzel.meVA1A,
        };

        public A1ResponseHandler(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Ordnet die Rückmeldung den versandten A1-Anträgen zu und setzt deren Status.
        /// </summary>
        /// <param name="file">Die Rückmeldung.</param>
        /// <param name="mandant">Der Mandant.</param>
        public Result ProcessA1Response(EveFileInfo file, Mandant mandant)
        {
            IRvBea payload;
            try
            {
                payload = Payload.GetFactory(Payload.GetInfo(file.Data)).FromXml(file.Data);
            }
            catch (System.Exception ex)
            {
                return Result.Error($"Die A1-Rückmeldung {file.Dateiname.Name} konnte nicht gelesen werden: {ex.Message}");
            }

            var versandmeldungen = new List<EveDatenSendung>();
            foreach (var verfahren in _verfahren)
            {
                versandmeldungen.AddRange(FindeVersandmeldungen(verfahren, payload, mandant, out _));
            }
            versandmeldungen = versandmeldungen.Distinct().ToList();

            var errors = new List<string>();
            var messages = new List<string>();
            var erfolg = true;
            foreach (var fachdaten in payload.Fachdaten)
            {
                switch (fachdaten)
                {
                    case IVerarbeitungsergebnis verarbeitungsergebnis:
                        string successText = null;
                        if (ParseVerarbeitungsergebnis(verarbeitungsergebnis, errors, ref successText))
                            messages.Add(successText);
                        else
                            erfolg = false;
                        break;
                    case IA1Bewilligung bewilligung:
                        messages.Add($"Der A1-Antrag {bewilligung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim()} wurde bewilligt.");
                        break;
                    case IA1Ablehnung ablehnung:
                        messages.Add($"Der A1-Antrag {ablehnung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim()} wurde abgelehnt.");
                        break;
                }
            }

            if (versandmeldungen.Count == 0)
            {
                errors.Add($"Die A1-Rückmeldung {file.Dateiname.Name} konnte keiner Versandmeldung zugeordnet werden.");
                return new Result(versandmeldungen, false, errors.ToArray());
            }

            var response = string.Join("\n", erfolg ? messages : errors);
            foreach (var versand in versandmeldungen)
            {
                versand.VersandStatus = erfolg ? EveVersandStatus.Erfolgreich : EveVersandStatus.Abgewiesen;
                versand.ProtocolEntry = versand.CreateProtocolEntry("A1", "Rückmeldung", versand.Annahmestelle, mandant);
                versand.ProtocolEntry.Response = response;
                versand.ProtocolEntry.IsError = !erfolg;
                Session.Save(versand.ProtocolEntry);
                Session.Update(versand);
            }

            SaveResponseBlob(file, "A1", "Responses", "response.xml");

            return new Result(versandmeldungen, erfolg, errors.Count == 0 ? null : errors.ToArray());
        }

        /// <summary>
        /// Ordnet einen vom Kommunikationsserver gemeldeten Dateifehler dem versandten A1-Antrag zu.
        /// </summary>
        public Result ProcessA1FileError(string fileName, string absenderBn, string empfaengerBn, string error, Mandant mandant)
        {
            var result = default(Result);
            foreach (var verfahren in _verfahren)
            {
                result = ProcessFileError("A1", verfahren, fileName, absenderBn, empfaengerBn, error, mandant);
                if (result.Versandmeldungen.Any())
                    break;
            }

            return result;
        }
    }
}
