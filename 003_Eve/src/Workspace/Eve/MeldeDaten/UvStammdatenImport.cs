/*
 * Imports returned master-data records (each DSSD01 entry of the message) into stored membership
 * records through the shared NHibernate session. For each record it looks up matching memberships
 * by process id. Without a package it falls back to year, member number and running number. With a
 * package it instead uploads the message source to blob storage and keeps the blob URI. Every
 * matched membership then gets a new feedback entity with its hazard tariff entries, updated
 * validity and status fields, and a log entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quanedex.Common.Storage.Blob;
using Quanedex.Entities;
using Quanedex.Entities.Enums;
using Quanedex.Oluemp.KomServer;
using NodaTime.Extensions;
using NHibernate;
using NHibernate.Linq;

namespace Eve.MeldeDaten
{
	public class UvStammdatenImport
	{
		private readonly ISession _session;
		private readonly Message _meldung;
		private readonly string _fileNumber;
		private readonly IExtraPackage _package;

		/// <summary>
		/// The package's DataName becomes the file number, and a non-null package switches
		/// ExecuteImport from the fallback lookup to the blob upload.
		/// </summary>
		public UvStammdatenImport(ISession session, Message meldung, IExtraPackage package) : this(session, meldung, package.DataName)
		{
			_package = package;
		}

		public UvStammdatenImport(ISession session, Message meldung, string fileNumber)
		{
			_fileNumber = fileNumber;
			_session = session;
			_meldung = meldung;
		}

		public bool ExecuteImport()
		{
			// False only for a message without records; otherwise the result is true even when no
			// membership matched.
			if (_meldung.DSSD01.Count == 0)
			{
				return false;
			}
			// Taken once, so all feedback entries created in one run share the same feedback date.
			DateTime rueckmeldungsdatum = DateTime.Now;
			foreach (var meldung in _meldung.DSSD01)
			{
				string vorgangsId = meldung.VOID;
				// A record matches on either the provisional or the final process id.
				var mitgliedsdaten = _session.Query<BerufsgenossenschaftMitgliedsdaten>()
				                             .Where(x => x.VorgangsIdVorlaeufig == vorgangsId || x.VorgangsId == vorgangsId)
				                             .ToList();

				string blobpfad = null;
				if (_package == null)
				{
					if (mitgliedsdaten.Count == 0)
					{
						// Tried in order: first an exact running number, then memberships with no
						// running number; the loop stops at the first non-empty result.
						var attempts = new List<System.Linq.Expressions.Expression<Func<BerufsgenossenschaftMitgliedsdaten, bool>>>();
						attempts.Add(x => x.Jahr == meldung.JAHR && x.Mitgliedsnummer == meldung.MNR &&
						                  x.LfdNr == meldung.LFDNR);
						attempts.Add(x => x.Jahr == meldung.JAHR && x.Mitgliedsnummer == meldung.MNR && x.LfdNr == null);
						foreach (var attempt in attempts)
						{
							mitgliedsdaten = _session.Query<BerufsgenossenschaftMitgliedsdaten>().Where(attempt).ToList();
							if (mitgliedsdaten.Count != 0)
							{
								break;
							}
						}
					}
				}
				else
				{
					using (var client = new BlobClient(_session.SessionFactory))
					{
						var container = client.GetContainerReference("UV");
						// The path depends only on the package, so every record in the loop writes
						// the whole message to the same blob.
						string path = $"Stammdaten/{_package.ReceiverId}/{_package.ResponseId}/message.txt";
						container.CreateIfNotExists();
						var blob = container.GetBlobReference(path);

						blob.UploadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(_meldung.SourceData)));
						blobpfad = blob.Uri.ToString();
					}
				}

				foreach (var mitglied in mitgliedsdaten)
				{
					var rueckmeldung = new UVRueckmeldung
					{
						Beitragsmassstab = meldung.BEITRAG,
						Meldejahr = meldung.JAHR,
						MitglGueltigVon = meldung.MNRGVON.ToDateTimeUnspecified(),
						MitglGueltigBis = meldung.MNRGBIS.ToDateTimeUnspecified(),
						MitgliedsNr = meldung.MNR,
						LfdNr = meldung.LFDNR,
						Rueckmeldedatum = rueckmeldungsdatum,
						Mitgliedsdaten = mitglied,
						Gefahrentarifstellen = new List<UVRueckmeldungGTST>()
					};
					// Reported values overwrite the membership's contribution basis, running
					// number and validity period.
					mitglied.Ruckmeldungen.Add(rueckmeldung);
					mitglied.Beitragsmassstab = rueckmeldung.Beitragsmassstab;
					mitglied.LfdNr = meldung.LFDNR;
					mitglied.GueltigAb = meldung.MNRGVON.ToDateTimeUnspecified();
					mitglied.GueltigBis = meldung.MNRGBIS.ToDateTimeUnspecified();

					// Only a Sent membership also takes over the process id; other statuses not
					// listed keep their current status.
					if (mitglied.Status == UVMessageStatus.Sent)
					{
						mitglied.Status = UVMessageStatus.RückmeldungVorhanden;
						mitglied.VorgangsId = vorgangsId;
					}
					else if (mitglied.Status == UVMessageStatus.UnbearbeitetOhneRueckmeldung ||
					         mitglied.Status == UVMessageStatus.Unvollstaendig)
					{
						mitglied.Status = UVMessageStatus.RückmeldungVorhanden;
					}

					foreach (var gtst in meldung.GTST)
					{
						var rueckmeldungGTST = new UVRueckmeldungGTST
						{
							Name = gtst.GTSTNAME,
							Nummer = gtst.GTST,
							UVBetriebsnummer = gtst.BBNRGT,
							GueltigVon = gtst.GTSTVON.ToDateTimeUnspecified(),
							GueltigBis = gtst.GTSTBIS?.ToDateTimeUnspecified(),
							Rueckmeldung = rueckmeldung
						};
						_session.Save(rueckmeldungGTST);
						rueckmeldung.Gefahrentarifstellen.Add(rueckmeldungGTST);
					}

					var protokoll = new ProtokollUVMeldung
					{
						Beschreibung = $"Die Abholung der Stammdaten wurde erfolgreich abgeschlossen.",
						Status = ProtokollUVMeldungStatus.Ok,
						Blobpfad = blobpfad,
						DateiNummer = _fileNumber,
						ErstelltAm = DateTime.Now,
						Jahr = mitglied.Jahr,
						LfdNr = mitglied.LfdNr,
						Mitgliedsdaten = mitglied,
						VorgangsId = vorgangsId,
						Protokollart = ProtokollartUVMeldung.Stammdaten
					};
					// Log, feedback and tariff entries are all saved or updated in the session
					// here.
					_session.Save(protokoll);
					_session.Save(rueckmeldung);
					_session.Update(mitglied);
				}
			}
			return true;
		}
	}
}
