/*
 * Shows and refreshes the imported receiving-office certificates in a grid, and replaces them from
 * the internet or from a file chosen by the user. Every import first deletes all stored
 * EveAnnahmeAgv rows and then loads new ones. The click handler opens an outer DbAction, and the
 * static import method opens a nested one. The nested one reuses the bound session, and its commit
 * applies to the outer transaction. After success or failure, LoadData rebuilds the grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanedex.Common;
using Quanedex.Common.Dialogs;
using Quanedex.Entities;
using Eve;
using Eve.Crypt;
using Microsoft.Win32;
using NHibernate.Linq;

namespace QUANEDEX.Olump
{	
	public partial class ReceivingOfficeCertificates
	{
		/// <summary>
		/// One dialog instance is kept for the window, so btnImportFile_Click can read FileName
		/// after ShowDialog returns.
		/// </summary>
		OpenFileDialog _OpenAnnahmeAgv = new OpenFileDialog
		{
			CheckFileExists = true,
			CheckPathExists = true,
			DefaultExt = ".agv",
			Filter = "Annahmestellen-Zertifikate|annahme*.agv|Alle Dateien|*.*",
			Title = "Import der Annahmestellen-Zertifikate"
		};

		public ReceivingOfficeCertificates()
		{
			InitializeComponent();
			LoadData();
		}

		private void LoadData()
		{
			using (var aktion = new DbAction())
			{
				var annahmestellen = aktion.Session.Query<Annahmestelle>().ToList();
				var mandant = aktion.Session.Load<Mandant>(DOffice.MandantId);
				var now = DateTime.Now;
				// All EveAnnahmeAgv rows are pulled into memory first. The filter keeps only rows
				// whose AgvBn has digits only and whose Absender is the current Mandant's, so an
				// AgvBn of "12A" is dropped. The group join with DefaultIfEmpty is a left join on
				// Betriebsnummer, so annahmestelle2 is null when no Annahmestelle matches.
				var certStateById = (from annahmeAgv in aktion.Session.Query<EveAnnahmeAgv>().ToList()
					where annahmeAgv.AgvBn.Count(y => !@"0123456789".Contains(y)) == 0 &&
					     annahmeAgv.Absender == mandant.Absender
					join annahmestelle in annahmestellen on annahmeAgv.AgvBn equals annahmestelle.Betriebsnummer into
						annahmestelleGruppe
					select new {annahmeAgv, annahmestelleGruppe}
					into c
					from annahmestelle2 in c.annahmestelleGruppe.DefaultIfEmpty()
					select new {c, annahmestelle2}
					into c
					select new {c, certInfo = CertInfo.GetCertInfo(c.c.annahmeAgv)}
					into c
					select new {
						// A certificate counts as valid while its end date is at or after the
						// moment LoadData ran.
						isValid = c.certInfo.EndDatum >= now,
						c.c.c.annahmeAgv,
						c.certInfo,
						c.c.annahmestelle2
					}).ToList();

				// The grid's field layout is keyed by the anonymous row type, taken as the list's
				// single generic argument, so the layout matches the bound rows.
				CertificatesGrid.FieldLayouts[0].Key = certStateById.GetType().GetGenericArguments()[0];

				CertificatesGrid.DataContext = certStateById;

				// SingleOrDefault gives null when the key is absent, and it throws if more than
				// one row has that key.
				var dbInfo = aktion.Session.Query<EveDbInfo>().Where(x => x.Key == LoadAnnahmeAgv.DbInfoKey).SingleOrDefault();
				string info = dbInfo == null
					? "Daten wurden noch nicht aktualisiert"
					: $"Letzte Aktualisierung am {dbInfo.Value:F}";

				txtInfo.Text = info;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void btnImportInternet_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				using (var aktion = new DbAction())
				{
					var mandant = aktion.Session.Load<Mandant>(DOffice.MandantId);
					ImportCertsFromInternet(mandant.Absender);
				}
			}
			catch (Exception ex)
			{
				// The dialog is shown on failure, and LoadData still runs afterwards.
				new ErrorDialog(ex, Properties.Resources.AppTitle).ShowDialog();
			}
			LoadData();
		}

		private static void ImportCertsFromInternet(AbsenderOnlineversand absender)
		{
			App.StartAction();
			using (var aktion = new DbAction())
			{
				// The HQL bulk delete bypasses the session's entity cache. The following Evict
				// clears the factory-level cache for this type, so old certificates are not served
				// from it.
				aktion.Session.CreateQuery("delete from EveAnnahmeAgv").ExecuteUpdate();
				aktion.Session.SessionFactory.Evict(typeof(EveAnnahmeAgv));
				new LoadAnnahmeAgv(aktion.Session, absender).LoadPublicCertsFromUrl();
				// Flush writes the loaded certificates to the database before the certificate
				// store step and the commit.
				aktion.Session.Flush();

				// Storing certificates is on by default and can be switched off in the
				// configuration.
				if (DConfiguration.GetAppBool("Oluemp", "InstallCertificates", true))
				{
					var certStore = new OstcCertStore(aktion.Session, absender);
					var strollerCert = certStore.GetCertificate(Quanedex.Common.OSTC.SenderId.FromBnr(absender.Betriebsnummer));
					certStore.EnsureStoredCertificates(strollerCert);
				}
				aktion.Transaction.Commit();
			}
		}

		private static void ImportCertsFromFile(AbsenderOnlineversand absender, string fileName)
		{
			App.StartAction();
			using (var aktion = new DbAction())
			{
				aktion.Session.CreateQuery("delete from EveAnnahmeAgv").ExecuteUpdate();
				aktion.Session.SessionFactory.Evict(typeof(EveAnnahmeAgv));
				var ostc = new LoadAnnahmeAgv(aktion.Session, absender);
				using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					ostc.SaveCertsFromStream(stream);
				}
				aktion.Transaction.Commit();
			}
		}

		private void btnImportFile_Click(object sender, RoutedEventArgs e)
		{
			// A cancelled or closed dialog leaves the stored certificates untouched and skips
			// reloading.
			if (_OpenAnnahmeAgv.ShowDialog() != true)
			{
				return;
			}
			try
			{
				using (var aktion = new DbAction())
				{
					var mandant = aktion.Session.Load<Mandant>(DOffice.MandantId);
					ImportCertsFromFile(mandant.Absender, _OpenAnnahmeAgv.FileName);
				}
			}
			catch (Exception ex)
			{
				new ErrorDialog(ex, Properties.Resources.AppTitle).ShowDialog();
			}
			LoadData();
		}
	}
}
