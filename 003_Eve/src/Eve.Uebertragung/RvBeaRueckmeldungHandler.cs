using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.RvBea.Abstractions;
using Eve.MeldeDaten;
using ISession = NHibernate.ISession;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Verarbeitet die Rückmeldungen zu den rvBEA-Meldungen einiger Verfahren: ordnet sie den versandten Meldungen zu,
    /// setzt deren Status und protokolliert sie.
    /// </summary>
    public abstract class RvBeaRueckmeldungHandler : RvBeaResponseHandler
    {
        private readonly string _name;
        private readonly EveMeldeDatenVerfahrensKuerzel[] _verfahren;

        /// <param name="session">Datensitzung.</param>
        /// <param name="name">Name der Rückmeldungen in Texten, Protokoll und Ablage (z. B. "A1").</param>
        /// <param name="verfahren">Die Verfahren der versandten Meldungen, in dieser Reihenfolge gesucht.</param>
        protected RvBeaRueckmeldungHandler(ISession session, string name, params EveMeldeDatenVerfahrensKuerzel[] verfahren)
            : base(session)
        {
            _name = name;
            _verfahren = verfahren;
        }

        /// <summary>
        /// Der Text zu Fachdaten, die kein Verarbeitungsergebnis sind; <c>null</c>: keiner.
        /// </summary>
        protected abstract string Beschreibe(IRvBeaFachdaten fachdaten);

        /// <summary>
        /// Ordnet die Rückmeldung den versandten Meldungen zu und setzt deren Status.
        /// </summary>
        protected Result ProcessResponse(EveFileInfo file, Mandant mandant)
        {
            IRvBea payload;
            try
            {
                payload = Payload.GetFactory(Payload.GetInfo(file.Data)).FromXml(file.Data);
            }
            catch (System.Exception ex)
            {
                return Result.Error($"Die {_name}-Rückmeldung {file.Dateiname.Name} konnte nicht gelesen werden: {ex.Message}");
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
                if (fachdaten is IVerarbeitungsergebnis verarbeitungsergebnis)
                {
                    string successText = null;
                    if (ParseVerarbeitungsergebnis(verarbeitungsergebnis, errors, ref successText))
                        messages.Add(successText);
                    else
                        erfolg = false;
                }
                else if (Beschreibe(fachdaten) is string text)
                {
                    messages.Add(text);
                }
            }

            if (versandmeldungen.Count == 0)
            {
                errors.Add($"Die {_name}-Rückmeldung {file.Dateiname.Name} konnte keiner Versandmeldung zugeordnet werden.");
                return new Result(versandmeldungen, false, errors.ToArray());
            }

            var response = string.Join("\n", erfolg ? messages : errors);
            foreach (var versand in versandmeldungen)
            {
                versand.VersandStatus = erfolg ? EveVersandStatus.Erfolgreich : EveVersandStatus.Abgewiesen;
                versand.ProtocolEntry = versand.CreateProtocolEntry(_name, "Rückmeldung", versand.Annahmestelle, mandant);
                versand.ProtocolEntry.Response = response;
                versand.ProtocolEntry.IsError = !erfolg;
                Session.Save(versand.ProtocolEntry);
                Session.Update(versand);
            }

            SaveResponseBlob(file, _name, "Responses", "response.xml");

            return new Result(versandmeldungen, erfolg, errors.Count == 0 ? null : errors.ToArray());
        }

        /// <summary>
        /// Ordnet einen vom Kommunikationsserver gemeldeten Dateifehler der versandten Meldung zu.
        /// </summary>
        protected Result ProcessResponseFileError(string fileName, string absenderBn, string empfaengerBn, string error, Mandant mandant)
        {
            var result = default(Result);
            foreach (var verfahren in _verfahren)
            {
                result = ProcessFileError(_name, verfahren, fileName, absenderBn, empfaengerBn, error, mandant);
                if (result.Versandmeldungen.Any())
                    break;
            }

            return result;
        }
    }
}
