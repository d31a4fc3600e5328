/*
 * Imports the response to a UV master-data request. The raw message text is first archived in blob
 * storage under a path keyed by receiver and response id. The import then loads the affected
 * BerufsgenossenschaftMitgliedsdaten records, either by a package id built from a second VOSZ or
 * by the DSAS record ids. Each DSAS whose record is waiting with a matching Vorgangs-ID updates
 * that record with its error values. In package mode, records no DSAS touched are then updated
 * using the DBFE count as error value. Status changes and protocol entries go through the shared
 * NHibernate session without flushing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Quanedex.Common.Storage.Blob;
using Quanedex.Entities;
using Quanedex.Entities.Enums;
using Quanedex.Oluemp.KomServer;
using Eve.Util;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.UV;
using SocialInsurance.Germany.Messages.Pocos.UV.Info;

namespace Eve.MeldeDaten
{
    public class UvStammdatenAnfrageImport
    {
        private readonly ISession _session;
        private readonly Message _meldung;
        private readonly IExtraPackage _package;
        private readonly UvMemberDataManager _uvMemberDataManager;


        public UvStammdatenAnfrageImport(ISession session, Message meldung, IExtraPackage package)
        {
            _package = package;
            _session = session;
            _meldung = meldung;
            // The manager shares the same session, so its LfdNr lookups see this unit of work.
            _uvMemberDataManager = new UvMemberDataManager(session);
        }


        public bool ExecuteImport()
        {
            Uri blobPath;
            // The upload happens before any entity change, so every updated record and protocol
            // entry carries the resulting blob URI.
            using (var client = new BlobClient(_session.SessionFactory))
            {
                var container = client.GetContainerReference("UV");
                var path = $"StammdatenAnfrage/{_package.ReceiverId}/{_package.ResponseId}/message.txt";

                container.CreateIfNotExists();
                var blob = container.GetBlobReference(path);
                blob.UploadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(_meldung.SourceData)));

                blobPath = blob.Uri;
            }

            // Takes the second VOSZ; it is null when there is only one, and SingleOrDefault throws
            // when there are more than two. Its presence switches loading to package mode.
            var vosz = _meldung.VorlaufsatzV01.Skip(1).SingleOrDefault();
            // XmlConvert.ToInt32 throws FormatException for a non-numeric DSID.
            var dsids = new HashSet<int>(_meldung.DSAS0101.Select(x => XmlConvert.ToInt32(x.DSID)));
            var stammdaten = vosz == null ? LoadByRecordId(dsids) : LoadByPackageId(vosz);

            // Ids are entity keys, so each loaded record gets exactly one entry.
            var preparedProductsById = stammdaten.ToDictionary(x => x.Id);
            var editedRecords = new HashSet<int>();
            foreach (var dsas in _meldung.DSAS0101)
            {
                var recordId = XmlConvert.ToInt32(dsas.DSID);

                // A DSAS whose DSID matches no loaded record is ignored.
                if (!preparedProductsById.TryGetValue(recordId, out var mitgliedsdaten))
                    continue;

                string vorgangsId = dsas.VOID;
                // A pending request or storno must match the provisional Vorgangs-ID, while a
                // retraction must match the confirmed one.
                var isAwaitingResponse = (mitgliedsdaten.Status == UVMessageStatus.AwaitRequest || mitgliedsdaten.Status == UVMessageStatus.AwaitStorno || mitgliedsdaten.Status == UVMessageStatus.Sent) && mitgliedsdaten.VorgangsIdVorlaeufig == vorgangsId;
                var isAwaitingRetraction = mitgliedsdaten.Status == UVMessageStatus.Retracted && mitgliedsdaten.VorgangsId == vorgangsId;

                if (isAwaitingResponse || isAwaitingRetraction)
                {
                    UpdateMitgliedsdaten(mitgliedsdaten, blobPath, dsas.LFDNR, dsas.FEAN, dsas.DBFU?.ANFU);
                    // Recording the id keeps the package pass below from updating the same record
                    // a second time.
                    editedRecords.Add(mitgliedsdaten.Id);
                }
            }

            if (vosz != null)
            {
                foreach (var mitgliedsdaten in stammdaten.Where(x => !editedRecords.Contains(x.Id)))
                {
                    // Passes the DBFE count as error value. For example, two DBFE records give
                    // fean 2, so an AwaitRequest record becomes Failed; zero DBFE records take the
                    // success path.
                    UpdateMitgliedsdaten(mitgliedsdaten, blobPath, null, vosz.DBFE.Count, null);
                }
            }

            // Always returns true; failures surface as exceptions.
            return true;
        }

        private List<BerufsgenossenschaftMitgliedsdaten> LoadByPackageId(VOSZ vosz)
        {
            // Builds the package id from "T", the file identifier, "0", the DTNR padded to six
            // digits (42 becomes 000042), a colon and the ED date as yyyyMMdd. Only Retracted and
            // AwaitRequest records are loaded.
            var packageId = $"T{SocialInsurance.Germany.Messages.Pocos.UV.Info.DSAS.Dateikennung}0{vosz.DTNR:D6}:{vosz.ED:yyyyMMdd}";

            return _session.Query<BerufsgenossenschaftMitgliedsdaten>()
                .Where(x => x.PaketAnfrageId == packageId).Where(x => x.Status == UVMessageStatus.Retracted || x.Status == UVMessageStatus.AwaitRequest)
                .ToList();
        }

        private List<BerufsgenossenschaftMitgliedsdaten> LoadByRecordId(ICollection<int> recordIds)
        {
            // Returns an empty list without querying the database.
            if (recordIds.Count == 0)
                return new List<BerufsgenossenschaftMitgliedsdaten>();

            return _session.Query<BerufsgenossenschaftMitgliedsdaten>().Where(x => recordIds.Contains(x.Id)).ToList();
        }

        private void UpdateMitgliedsdaten(BerufsgenossenschaftMitgliedsdaten mitgliedsdaten, Uri blobPath, int? lfdNr,
            int fean, int? anfu)
        {
            string vorgangsId;
            var setLfdNr = lfdNr != null;
            // An error is present when FEAN is non-zero or ANFU is set and non-zero; a null ANFU
            // counts as 0.
            var hasFehler = fean != 0 || (anfu ?? 0) != 0;

            switch (mitgliedsdaten.Status)
            {
                // On error the record becomes Failed; on success it becomes Sent and the
                // provisional Vorgangs-ID is promoted.
                case UVMessageStatus.AwaitRequest:
                case UVMessageStatus.Sent:
                    vorgangsId = mitgliedsdaten.VorgangsIdVorlaeufig;
                    if (hasFehler)
                    {
                        mitgliedsdaten.Status = UVMessageStatus.Failed;
                    }
                    else
                    {
                        mitgliedsdaten.Status = UVMessageStatus.Sent;
                        mitgliedsdaten.VorgangsId = mitgliedsdaten.VorgangsIdVorlaeufig;
                    }
                    break;


                // The status stays unchanged; only on success is the provisional id promoted.
                case UVMessageStatus.AwaitStorno:
                    vorgangsId = mitgliedsdaten.VorgangsIdVorlaeufig;
                    if (!hasFehler)
                        mitgliedsdaten.VorgangsId = mitgliedsdaten.VorgangsIdVorlaeufig;
                    break;


                case UVMessageStatus.Retracted:
                    // The confirmed id is captured before it is overwritten below, so the protocol
                    // shows the id the retraction referred to.
                    vorgangsId = mitgliedsdaten.VorgangsId;
                    mitgliedsdaten.Status = hasFehler ? UVMessageStatus.FailedRetraction : UVMessageStatus.SentRetraction;
                    if (!hasFehler)
                    {
                        // On success the LfdNr comes from the manager and replaces any LFDNR from
                        // the DSAS.
                        lfdNr = _uvMemberDataManager.GetLfdNr(mitgliedsdaten);
                        setLfdNr = true;
                        mitgliedsdaten.VorgangsId = mitgliedsdaten.VorgangsIdVorlaeufig;
                    }
                    break;


                // These states and any unknown state leave without setting a blob path, writing a
                // protocol or saving.
                case UVMessageStatus.Failed:
                case UVMessageStatus.FailedRetraction:
                case UVMessageStatus.SentRetraction:
                    return;


                default:
                    return;
            }

            // The LfdNr is only changed when the DSAS supplied one or a retraction succeeded.
            if (setLfdNr)
                mitgliedsdaten.LfdNr = lfdNr;

            mitgliedsdaten.Blobpfad = blobPath.ToString();

            // Derived from the new status, so only records that started as Retracted get the
            // retraction wording and protocol type.
            var isRetraction = mitgliedsdaten.Status == UVMessageStatus.SentRetraction || mitgliedsdaten.Status == UVMessageStatus.FailedRetraction;
            var hasFeanError = fean != 0;
            var hasAnfuError = (anfu ?? 0) != 0;


            // The error flags match hasFehler, so the protocol status agrees with the status
            // transition above; ErstelltAm uses local time.
            var protokoll = new ProtokollUVMeldung
            {
                Beschreibung = $"Die {(isRetraction ? "Stornierung der Stammdaten-Anfrage" : "Stammdaten-Anfrage")} wurde {(hasAnfuError || hasFeanError ? "fehlerhaft" : "erfolgreich")} abgeschlossen.",
                Status = hasAnfuError || hasFeanError ? ProtokollUVMeldungStatus.Fehler : ProtokollUVMeldungStatus.Ok,
                Blobpfad = mitgliedsdaten.Blobpfad,
                DateiNummer = _package.DataName,
                ErstelltAm = DateTime.Now,
                Jahr = mitgliedsdaten.Jahr,
                LfdNr = mitgliedsdaten.LfdNr,
                Mitgliedsdaten = mitgliedsdaten,
                VorgangsId = vorgangsId,
                Protokollart = isRetraction ? ProtokollartUVMeldung.StornieranfrageKomRv : ProtokollartUVMeldung.AnfrageKomRv
            };

            // Both changes stay pending in the session; flushing and committing are left to the
            // caller.
            _session.Save(protokoll);
            _session.Update(mitgliedsdaten);
        }
    }
}
