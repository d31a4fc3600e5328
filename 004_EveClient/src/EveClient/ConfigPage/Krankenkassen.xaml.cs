/*
 * Backs a WPF settings page that manages the current sender's certificate store entries. It shows
 * certificate status, imports PKCS#12 files, changes the certificate password, starts new
 * certificate requests, and reads certificate responses either from an online order service or
 * from a P7C file. The sender comes from the parent ConfigWindow's config when there is one, and
 * otherwise from the DataContext. Queries are filtered by that sender, its Betriebsnummer, the P12
 * store type and statuses such as Valid, Requested or Deleted. Database work runs inside a
 * DbAction and is persisted only by an explicit Transaction.Commit. After each change the page
 * refreshes the status text and the enabled state of its buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static QUANEDEX.Olump.Utils;
using Quanedex.Common;
using Quanedex.Common.Database;
using Quanedex.Common.DbUtil;
using Quanedex.Common.OSTC;
using Quanedex.Common.OSTC.V1;
using Quanedex.Entities;
using Quanedex.Oluemp.Dialogs;
using Eve;
using Eve.Crypt;
using Eve.Exception;
using log4net;
using Microsoft.Win32;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using TaskDialogInterop;
using Infragistics.Windows.DataPresenter;
using Ookii.Dialogs.Wpf;
using NHibernate.Linq;

namespace QUANEDEX.Olump.ConfigPage
{
    public partial class Krankenkassen
    {
        private static ILog _Log = LogManager.GetLogger(typeof(Krankenkassen));

        /// <summary>
        /// Every store query and every entry created on this page uses this one store type. Entries
        /// of other types are never read or changed here.
        /// </summary>
        private const CertStoreEntryType CertStoreType = CertStoreEntryType.P12;

        private bool _ReducedContent;
        private bool _CtrlKeyPressed;

        /// <summary>
        /// The key is kept internal so that only code holding it can write the value. Bindings see
        /// a read-only StandardCompanyNumber that UpdateCertInfo refreshes from the sender's
        /// Betriebsnummer.
        /// </summary>
        internal static readonly DependencyPropertyKey StandardCompanyNumberKey =
        DependencyProperty.RegisterReadOnly("StandardCompanyNumber",
                typeof (string),
                typeof (Krankenkassen),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty StandardCompanyNumberProperty =
            StandardCompanyNumberKey.DependencyProperty;

        public string StandardCompanyNumber
        {
            get
            {
                return (string) GetValue(StandardCompanyNumberProperty);
            }
        }

        /// <summary>
        /// reducedContent hides the receiver list and the certificate list groups. The receivers
        /// are still loaded into the grid in either case.
        /// </summary>
        public Krankenkassen(bool reducedContent)
        {
            InitializeComponent();

            _ReducedContent = reducedContent;

            DataContextChanged += KrankenkassenDataContextChanged;

            grpReceiverList.Visibility = grpCertList.Visibility =
                reducedContent ? Visibility.Collapsed : Visibility.Visible;
            LoadReceivers();
        }

        /// <summary>
        /// Returns the sender's newest Valid or Requested entry of the P12 type, or null. Results
        /// are sorted by status descending and then by descending CertStoreId, so among entries
        /// with the same status the highest id wins. UpdateCertImportButton uses it to decide
        /// whether a response can still be read.
        /// </summary>
        private static EveCertStore LoadLastCertStoreEntry(AbsenderOnlineversand absender)
        {
            using (var db = new DbAction())
            {
                return db.Session.Query<EveCertStore>()
                    .Where(x => x.CertStoreBn == absender.Betriebsnummer)
                    .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertStoreType))
                    .Where(x => x.Status == EveCertStoreStatus.Valid || x.Status == EveCertStoreStatus.Requested)
                    .Where(x => x.Absender == absender)
                    .OrderByDescending(x => x.Status).ThenByDescending(x => x.CertStoreId)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns true only when a Valid entry exists and it carries a PKCS#12 blob. A Valid entry
        /// without a blob, such as one still waiting for its response, counts as no certificate, so
        /// import stays possible.
        /// </summary>
        private static bool HasCertificate(AbsenderOnlineversand absender)
        {
            using (new DbAction())
            {
                var entry = CertStoreDatabase.LoadCert(absender, CertStoreType, EveCertStoreStatus.Valid);
                return entry != null && entry.CertStoreBlob != null;
            }
        }

        /// <summary>
        /// Returns null when the page is not hosted in a ConfigWindow. Callers then fall back to
        /// the DataContext.
        /// </summary>
        private ConfigData GetConfigData()
        {
            var parentWindow = Window.GetWindow(this) as ConfigWindow;
            return parentWindow != null ? parentWindow.Config : null;
        }

        /// <summary>
        /// The parent window's config takes precedence over the DataContext. During
        /// DataContextChanged this can therefore return a sender other than the one in the new
        /// context.
        /// </summary>
        private AbsenderOnlineversand GetSender()
        {
            var configData = GetConfigData();

            return configData != null ? configData.Absender : ((ConfigData)DataContext).Absender;
        }

        private string GetCompanyName()
        {
            var configData = GetConfigData();
            if (configData != null)
            {
                return configData.CurrentCompanyName;
            }
            
            return ((ConfigData)DataContext)?.Absender?.Name1;
        }

        /// <summary>
        /// A null context or a context without a sender clears the company number and status and
        /// leaves only Ctrl-driven import possible. Otherwise both views are refreshed through
        /// GetSender.
        /// </summary>
        void KrankenkassenDataContextChanged(object sender, DependencyPropertyChangedEventArgs dpcEvt)
        {
            var data = (ConfigData) dpcEvt.NewValue;
            if (data == null || data.Absender == null)
            {
                UpdateCertInfo((AbsenderOnlineversand) null);
                UpdateCertImportButton((AbsenderOnlineversand) null);
                return;
            }

            UpdateCertInfo();
            UpdateCertImportButton(GetSender());
        }

        /// <summary>
        /// Holding Ctrl always forces import mode, so a second certificate can be imported over an
        /// existing one. Without Ctrl, import is offered only for a sender with a Betriebsnummer
        /// and no Valid entry with a blob. In every other case the button becomes the password
        /// change.
        /// </summary>
        private bool CanImportCert(AbsenderOnlineversand absender)
        {
            return _CtrlKeyPressed
                || absender != null && !string.IsNullOrEmpty(absender.Betriebsnummer) && !HasCertificate(absender);
        }

        private void UpdateCertImportButton()
        {
            UpdateCertImportButton(GetSender());
        }
        
        /// <summary>
        /// The fourth LoadCert argument makes it return a result object, and only its
        /// CertStoreEntry is used here. Exceptions from the load propagate to the caller.
        /// </summary>
        private EveCertStore LoadLastActiveCertStoreEntry(AbsenderOnlineversand absender)
        {
            using (new DbAction())
            {
                var certEntry = CertStoreDatabase.LoadCert(absender, CertStoreType, EveCertStoreStatus.Valid, true);
                return certEntry.CertStoreEntry;
            }
        }

        /// <summary>
        /// Sets the text and enabled state of the import/password button, then the state of the
        /// read-response button. In password mode the button is enabled only if the last active
        /// entry has status Valid. Any exception while loading that entry counts as no entry, which
        /// disables the button.
        /// </summary>
        private void UpdateCertImportButton(AbsenderOnlineversand absender)
        {
            if (CanImportCert(absender))
            {
                btnImportCertOrChangePassword.Content = "Zertifikat importieren";
                btnImportCertOrChangePassword.IsEnabled = true;
            }
            else
            {
                EveCertStore certEntry;
                try
                {
                    certEntry = LoadLastActiveCertStoreEntry(absender);
                }
                catch
                {
                    certEntry = null;
                }
                btnImportCertOrChangePassword.Content = "Zertifikatspasswort ändern";
                btnImportCertOrChangePassword.IsEnabled = certEntry?.Status == EveCertStoreStatus.Valid;
            }

            // The read-response button is enabled when the newest entry is still Requested or has
            // no blob yet. An example is a Valid entry whose response was never imported.
            var entryPending = absender != null ? LoadLastCertStoreEntry(absender) : null;
            btnReadCertResponse.IsEnabled =
                entryPending != null
                && (entryPending.Status == EveCertStoreStatus.Requested || entryPending.CertStoreBlob == null);
        }


        void UpdateCertInfo()
        {
            UpdateCertInfo(GetSender());
        }

        #region Empfangsstellen


        /// <summary>
        /// The query result is materialised with ToList before the session is disposed, so the grid
        /// binds to a plain list of every Annahmestelle row.
        /// </summary>
        void LoadReceivers()
        {
            using (var dbAction = new DbAction())
            {
                var all = dbAction.Session.Query<Annahmestelle>().ToList();
                xdgAnnahmestellen.DataContext = all;
            }
        }

        #endregion
        /// <summary>
        /// Writes the status line for the given sender. CertStoreException messages are shown as
        /// the status text instead of propagating.
        /// </summary>
        void UpdateCertInfo(AbsenderOnlineversand absender)
        {
            try
            {
                var betrNr = absender?.Betriebsnummer;

                // Clearing the value and then setting null before the real number forces a change
                // notification even when the number is unchanged. Bindings therefore always
                // re-evaluate.
                ClearValue(StandardCompanyNumberKey);
                SetValue(StandardCompanyNumberKey, null);
                SetValue(StandardCompanyNumberKey, betrNr);

                if (string.IsNullOrEmpty(betrNr))
                {
                    CertStatusInfo.Text = "Zertifikat nicht hinterlegt.";
                }
                else
                {
                    EveCertStore entry, entryPending;
                    bool hasPending;
                    using (var dbAction = new DbAction())
                    {
                        // The load result reports WasFixed, and only then is the transaction
                        // committed. Without that flag the DbAction ends without a commit.
                        var certEntryResult = CertStoreDatabase.LoadCert(absender, CertStoreType, EveCertStoreStatus.Valid, true);
                        var wasFixed = certEntryResult.WasFixed;
                        entry = certEntryResult.CertStoreEntry;
                        // When no Requested entry exists, the active entry stands in as the
                        // pending one. That lets a Valid entry without a blob still be treated as
                        // awaiting a response.
                        entryPending = CertStoreDatabase.LoadCert(absender, CertStoreType, EveCertStoreStatus.Requested, false).CertStoreEntry ?? entry;
                        if (wasFixed)
                            dbAction.Transaction.Commit();
                    }

                    hasPending = entryPending != null
                        && (entryPending.Status == EveCertStoreStatus.Requested || entryPending.CertStoreBlob == null);
                    btnReadCertResponse.IsEnabled = hasPending;

                    // The pending text is shown only when the active entry itself is the pending
                    // one. For example, a Requested entry next to a separate Valid certificate
                    // gives hasPending true, but the entries differ, so the Valid certificate's
                    // remaining days are shown instead.
                    if (hasPending && entry == entryPending)
                    {
                        CertStatusInfo.Text = "Zertifizierungs-Antwort ausstehend";
                    }
                    else
                    {
                        // Days uses the whole-day part of the remaining span. For example, an end
                        // 2 days and 20 hours from now shows "2 Tag(e)", and an end date already
                        // past shows the invalid text.
                        var info = App.GetCertInfo(entry);
                        var dtNow = DateTime.Now;
                        var valid = info.EndDatum >= dtNow;
                        CertStatusInfo.Text = valid
                            ?  $"Das Zertifikat ist noch {(info.EndDatum - dtNow).Days} Tag(e) gültig."
                            :  "Das Zertifikat ist ungültig.";
                    }
                }
            }
            catch (CertStoreException certStoreException)
            {
                CertStatusInfo.Text = certStoreException.Message;
            }
        }


        /// <summary>
        /// Opens the receiving-office certificate dialog modally over this page's window.
        /// </summary>
        void BtnZeigeAnnahmeAgvClick(object sender, RoutedEventArgs rEvt)
        {
            var annahmeAgv = new ReceivingOfficeCertificates();
            {
                annahmeAgv.Owner = Window.GetWindow(this);
                annahmeAgv.ShowDialog();
            }
        }



        /// <summary>
        /// Shows details of the Valid entry. When App.GetCertInfo returns null for it, the user is
        /// told that no certificate is stored. CertStoreException is logged and its message shown.
        /// </summary>
        void BtnCertInfoClick(object sender, RoutedEventArgs rEvt)
        {
            try
            {
                EveCertStore entry;
                var absender = GetSender();
                using (new DbAction())
                {
                    entry = CertStoreDatabase.LoadCert(absender, CertStoreType, EveCertStoreStatus.Valid);
                }
                var info = App.GetCertInfo(entry);
                if (info == null)
                {
                    MessageBox.Show(Window.GetWindow(this), "Es ist kein Zertifikat hinterlegt.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                var certInfo = new CertInfo(absender.Betriebsnummer, info, entry);
                {
                    certInfo.Owner = Window.GetWindow(this);
                    certInfo.ShowDialog();
                }
            }
            catch (CertStoreException certStoreException)
            {
                _Log.Error(certStoreException.Message, certStoreException);
                MessageBox.Show(Window.GetWindow(this), certStoreException.Message);
            }
        }

        /// <summary>
        /// Works in one of two modes, chosen by CanImportCert. In import mode it asks for a PFX/P12
        /// file and its password, then imports the file. In password mode it re-encrypts every
        /// stored entry that shares the active entry's encrypted password. Cancelling any dialog
        /// returns without changes.
        /// </summary>
        void BtnImportCertOrChangePasswordClick(object sender, RoutedEventArgs rEvt)
        {
            var absender = GetSender();
            if (CanImportCert(absender))
            {
                var certificatePath = System.IO.Path.Combine(DConfiguration.SysDbDir, "Elster", "psa", "stamm", "pem");

                var openFileDialog = new OpenFileDialog
                {
                    Title = "Private-Key-Datei auswählen...",
                    Filter = "Zertifikatsdateien|*.pfx;*.p12|PFX-Datei|*.pfx;*.p12",
                    CheckFileExists = true,
                    CheckPathExists = true
                };
                if (certificatePath != null)
                {
                    openFileDialog.InitialDirectory = certificatePath;
                }
                if (!(openFileDialog.ShowDialog(Window.GetWindow(this)) ?? false))
                {
                    return;
                }
                var fileName = openFileDialog.FileName;

                var passwordWindow = new PasswordWindow("Bitte tragen Sie hier Ihr Passwort für Ihr ITSG-Zertifikat ein.", "ITSG-Cert"){ Owner = Window.GetWindow(this) };
                if (!(passwordWindow.ShowDialog() ?? false))
                {
                    return;
                }
                try
                {
                    // Only ApplicationException is caught here. Rejections found by GetCertError
                    // are reported inside ImportCertFile itself.
                    ImportCertFile(fileName, passwordWindow.DecryptedPassword);
                }
                catch (ApplicationException aEx)
                {
                    _Log.Error(aEx.Message, aEx);
                    MessageBox.Show(Window.GetWindow(this), aEx.Message, Properties.Resources.AppTitle, MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else
            {
                // Uses the entry returned by LoadLastActiveCertStoreEntry. Its stored encrypted
                // password identifies which entries to re-encrypt.
                var certEntry = LoadLastActiveCertStoreEntry(absender);
                var passwordWindow = new PasswordChangeWindow("Bitte tragen Sie hier sowohl Ihr altes Passwort als auch das neue Passwort für Ihr ITSG-Zertifikat ein.", certEntry) { Owner = Window.GetWindow(this) };
                var dialogResult = passwordWindow.ShowDialog();
                if (!(dialogResult ?? false))
                {
                    return;
                }
                var betrNr = absender.Betriebsnummer;
                using (var dbAction = new DbAction())
                {
                    var encryptedPwdOld = certEntry.CertStorePwd;
                    var pwdOld = CertStoreDatabase.DecryptPassword(encryptedPwdOld);
                    var pwdNew = passwordWindow.DecryptedNewPassword;

                    // Entries are matched by equality of the stored encrypted password. A Valid
                    // entry and a Requested entry that were saved with the same encrypted password
                    // are both changed, so each keeps a password consistent with the other.
                    var storesToChange =
                        dbAction.Session.Query<EveCertStore>()
                            .Where(x => x.CertStoreBn == betrNr)
                            .Where(x => x.Status == EveCertStoreStatus.Valid || x.Status == EveCertStoreStatus.Requested)
                            .Where(x => x.CertStorePwd == encryptedPwdOld)
                            .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertStoreType))
                            .Where(x => x.Absender == absender)
                            .ToList();
                    foreach (var entry in storesToChange)
                    {
                        ChangeCertEntryPassword(pwdOld, pwdNew, entry);
                        dbAction.Session.Update(entry);
                    }

                    // All re-encrypted entries are committed in one transaction. An exception
                    // before this line leaves every entry with its old password.
                    dbAction.Transaction.Commit();
                }

                UpdateCertInfo();
                MessageBox.Show(Window.GetWindow(this), "Das Zertifikatspasswort wurde erfolgreich geändert.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Re-encrypts whichever parts an entry carries. The PKCS#12 blob is opened with the old
        /// password and exported with the new one. The private key, whose stored bytes are passed
        /// with the old password to PfxData.CreateRsaParams, is written as a PEM under the new
        /// password with des-ede3-cbc. Finally the encrypted new password is stored. A Requested
        /// entry without a blob only gets its key and password updated.
        /// </summary>
        private void ChangeCertEntryPassword(SecureString pwdOld, SecureString pwdNew, EveCertStore certEntry)
        {
            if (certEntry.CertStoreBlob != null)
            {
                var certificate = new X509Certificate2(certEntry.CertStoreBlob, pwdOld, X509KeyStorageFlags.Exportable);
                certEntry.CertStoreBlob = certificate.Export(X509ContentType.Pfx, pwdNew);
            }
            if (certEntry.CertStoreKey != null)
            {
                // Single throws unless exactly one RSA parameter set is returned, which aborts the
                // change before anything is committed.
                var key = DotNetUtilities.GetRsaKeyPair(PfxData.CreateRsaParams(certEntry.CertStoreKey, pwdOld).Single());
                var sw = new StringWriter();
                var pemWriter = new PemWriter(sw);
                var secureRandom = new SecureRandom();
                pemWriter.WriteObject(key.Private, "des-ede3-cbc", CertStoreDatabase.ToString(pwdNew).ToCharArray(), secureRandom);
                certEntry.CertStoreKey = Encoding.ASCII.GetBytes(sw.ToString());
            }
            certEntry.CertStorePwd = CertStoreDatabase.EncryptPassword(pwdNew);
        }

        /// <summary>
        /// Marks the sender's Valid P12 entries as Deleted within the caller's transaction. It
        /// returns false when the user cancels, and the caller must then skip its commit. Open
        /// requests are deleted only if the user answers Yes.
        /// </summary>
        private bool InvalidateOldCerts(AbsenderOnlineversand absender, DbAction dbAction)
        {
            var certs =
                dbAction.Session.Query<EveCertStore>()
                    .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertStoreType))
                    .Where(x => x.CertStoreBn == absender.Betriebsnummer)
                    .Where(x => x.Status == EveCertStoreStatus.Valid)
                    .Where(x => x.Absender == absender)
                    .ToList();

            var reqs =
                dbAction.Session.Query<EveCertStore>()
                    .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertStoreType))
                    .Where(x => x.CertStoreBn == absender.Betriebsnummer)
                    .Where(x => x.Status == EveCertStoreStatus.Requested)
                    .Where(x => x.Absender == absender)
                    .ToList();

            bool useReqsNotCerts = false;
            if (reqs.Count != 0)
            {
                var message = "Es wurde ein aktiver Zertifikatsantrag gefunden.\nWollen Sie den Zertifikatsantrag abbrechen?";
                // The default button is No. No keeps open requests and deletes only the Valid
                // certificates, Yes also deletes the requests, and Cancel or closing the box
                // changes nothing.
                var messageResult = MessageBox.Show(Window.GetWindow(this), message, Properties.Resources.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No);
                switch (messageResult)
                {
                    case MessageBoxResult.No:
                        useReqsNotCerts = false;
                        break;
                    case MessageBoxResult.Yes:
                        useReqsNotCerts = true;
                        break;
                    case MessageBoxResult.Cancel:
                    default:
                        return false;
                }
            }

            if (useReqsNotCerts)
            {
                foreach (var req in reqs)
                {
                    req.Status = EveCertStoreStatus.Deleted;
                    dbAction.Session.Update(req);
                }
            }

            foreach (var cert in certs)
            {
                cert.Status = EveCertStoreStatus.Deleted;
                dbAction.Session.Update(cert);
            }

            return true;
        }

        /// <summary>
        /// Validates the file first and shows the reason on rejection. It then keeps only the
        /// certificate whose subject contains OU=BN, exported with its private key under the same
        /// password. That certificate is saved as a new Valid entry after older ones are
        /// invalidated.
        /// </summary>
        private void ImportCertFile(string certFileName, SecureString pwd)
        {
            var certBlob = File.ReadAllBytes(certFileName);
            var error = GetCertError(certBlob, pwd);
            if (error != null)
            {
                MessageBox.Show(Window.GetWindow(this), $"Das Zertifikat wurde aus folgendem Grund abgewiesen:\n{ErrorMessageCleanup.CleanupChilkatErrorLog(error)}", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var pfxCerts = new X509Certificate2Collection();
            pfxCerts.Import(certBlob, CertStoreDatabase.ToString(pwd), X509KeyStorageFlags.Exportable);
            // First cannot fail here because GetCertError has already found such a certificate in
            // the same blob with the same password. The blob is replaced so that only this
            // certificate and its key are stored.
            certBlob = pfxCerts.Cast<X509Certificate2>().Where(x => x.Subject.Contains("OU=BN"))
                .First().Export(X509ContentType.Pfx, pwd);

            var sender = GetSender();
            using (var dbAction = new DbAction())
            {
                // Invalidation and the new entry share one transaction. A cancel returns before
                // Commit, so neither the deletions nor the new entry are persisted.
                if (!InvalidateOldCerts(sender, dbAction))
                    return;
                CertStoreDatabase.SaveP12(CertStoreDatabase.CreateCert(sender, CertStoreType, EveCertStoreStatus.Valid), certBlob, null, pwd);
                dbAction.Transaction.Commit();
            }

            UpdateCertInfo();
            UpdateCertImportButton();
        }

        /// <summary>
        /// Returns null when the PKCS#12 data is acceptable, and otherwise a user-facing reason.
        /// Any exception, such as a wrong password, yields its message. The issuer check runs only
        /// when the file holds more than one certificate. Dates are checked on the OU=BN
        /// certificate alone, re-exported for App.GetCertInfo.
        /// </summary>
        private string GetCertError(byte[] blob, SecureString password)
        {
            try
            {
                var pfxCerts = new X509Certificate2Collection();
                pfxCerts.Import(blob, CertStoreDatabase.ToString(password), X509KeyStorageFlags.Exportable);

                if (pfxCerts.Count != 1)
                {
                    foreach (var cert in pfxCerts)
                    {
                        if (cert.Issuer.StartsWith("CN=ElsterRootCA"))
                            return "Das Zertifikat ist ein ELSTER-Zertifikat. Es muss ein ITSG-Zertifikat importiert werden.";
                    }
                }
                var certItsg = pfxCerts.Cast<X509Certificate2>().FirstOrDefault(x => x.Subject.Contains("OU=BN"));
                if (certItsg == null)
                    return "Es wurde kein ITSG-Zertifikat gefunden.";

                if (!certItsg.HasPrivateKey)
                    return "Dem Zertifikat fehlt der private Schlüssel.";

                blob = certItsg.Export(X509ContentType.Pfx, password);

                var dtNow = DateTime.Now;
                var info = App.GetCertInfo(GetSender(), blob, password);
                if (info.StartDatum > dtNow)
                    return "Das Zertifikat ist noch nicht gültig";
                // Both bounds are checked against the local clock. A start date in the future is
                // reported before expiry is considered.
                return info.EndDatum < dtNow ? "Das Zertifikat ist abgelaufen" : null;
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
        }

        /// <summary>
        /// Warns before a second request when a Requested entry exists. The DbAction is closed
        /// before the creation routine runs, and the status is refreshed afterwards.
        /// </summary>
        private void BtnCreateCertClick(object sender, RoutedEventArgs rEvt)
        {
            var configData = (ConfigData) DataContext;
            var databaseWindow = Window.GetWindow(this);
            using (new DbAction())
            {
                var pendingEntry = CertStoreDatabase.LoadCert(configData.Absender, CertStoreType, EveCertStoreStatus.Requested);
                if (pendingEntry != null && pendingEntry.Status == EveCertStoreStatus.Requested
                    && MessageBox.Show(databaseWindow, "Es wurde bereits ein Zertifikat angefordert.\nWollen Sie wirklich ein zweites Zertifikat anfordern?",
                        Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            App.CreateItsgCert(databaseWindow, configData.Absender);
            UpdateCertInfo();
        }

        /// <summary>
        /// Imports a certificate response. The response certificate's subject must contain BN, and
        /// SingleOrDefault throws if several certificates match. The response is paired with every
        /// stored request key that forms a working certificate. Matched entries become Valid with
        /// blob, certificate and chain, unmatched requests are Deleted, and older Valid entries
        /// with a blob are Deleted too.
        /// </summary>
        private void ImportP7C(byte[] data)
        {
            var pfxData = new PfxData();
            var certs = pfxData.GetCertsFromP7C(data);
            var responseCert = certs.Where(x => x.Subject.Contains("BN")).SingleOrDefault();
            if (responseCert == null)
            {
                throw new CertStoreException("Das Zertifikat konnte in der P7C-Datei nicht gefunden werden. Das Zertifikat muss im \"Subject\" den Text BN enthalten.");
            }

            var certCollection = new X509Certificate2Collection(certs);
            var sender = GetSender();
            var responseBlob = responseCert.RawData;
            // The chain keeps every certificate from the file except the response itself. It is
            // stored as a serialized store next to the response.
            var certsWithoutResponse = certCollection.Cast<X509Certificate2>().Where(x => x != responseCert).ToList();
            using (var dbAction = new DbAction())
            {
                var session = dbAction.Session;
                var betrNr = sender.Betriebsnummer;
                var validOldEntries =
                    session.Query<EveCertStore>()
                        .Where(x => x.CertStoreBn == betrNr
                                    && x.CertStoreType == CertStoreDatabase.ToString(CertStoreType)
                                    && x.Status == EveCertStoreStatus.Valid
                                    && x.CertStoreBlob != null
                                    && x.Absender == sender)
                        .ToList();
                // Candidates are Requested entries, plus Valid entries that already hold a
                // certificate but no PKCS#12 blob. Both kinds still need the response joined to
                // their stored key.
                var validRequestEntries =
                    session.Query<EveCertStore>()
                        .Where(x => x.CertStoreBn == betrNr
                                    && x.Absender == sender
                                    && x.CertStoreType == CertStoreDatabase.ToString(CertStoreType)
                                    && (x.Status == EveCertStoreStatus.Valid && x.CertStoreCert != null && x.CertStoreBlob == null || x.Status == EveCertStoreStatus.Requested))
                        .ToList();

                EveCertStore entryToKeep = null;
                var invalidEntries = new List<EveCertStore>();
                bool foundEntry = false;
                foreach (var certEntry in validRequestEntries)
                {
                    var pwd = CertStoreDatabase.DecryptPassword(certEntry.CertStorePwd);
                    // Builds a certificate from the response and this entry's stored key and
                    // decrypted password. IsCertCryptWorking decides whether the key really
                    // belongs to the response.
                    var cert = PfxData.CreatePFX(responseBlob, certEntry.CertStoreKey, pwd, false);
                    if (PfxData.IsCertCryptWorking(cert))
                    {
                        var blobChain = new X509Certificate2Collection(certsWithoutResponse.ToArray())
                            .Export(X509ContentType.SerializedStore);
                        certEntry.CertStoreBlob = cert.Export(X509ContentType.Pfx, pwd);
                        certEntry.CertStoreCert = responseBlob;
                        certEntry.CertStoreChain = blobChain;
                        certEntry.Status = EveCertStoreStatus.Valid;
                        dbAction.Session.Update(certEntry);
                        entryToKeep = certEntry;
                        foundEntry = true;
                        // here, we don't use "break", because we want all certificates in validRequestEntries to
                        //  be tested, even if the only valid certificate was found here
                    }
                    else
                    {
                        invalidEntries.Add(certEntry);
                    }
                }
                // When no stored key fits, nothing is committed. The throw leaves the DbAction
                // without a commit, so no entry is changed.
                if (!foundEntry)
                {
                    throw new CertStoreException("Das Zertifikat passt nicht zu dem in der Datenbank hinterlegten privaten Schlüssel.\nEine mögliche Ursache könnte sein, dass eine falsche (z.B. veraltete) Zertifizierungsantwort eingelesen wurde.");
                }

                foreach (var invalidEntry in invalidEntries)
                {
                    invalidEntry.Status = EveCertStoreStatus.Deleted;
                    session.Update(invalidEntry);
                }

                // validOldEntries was queried before the update, so entries that only now got a
                // blob are not in it. The check against entryToKeep, the last matching entry,
                // spares it should it also appear there.
                foreach (var oldEntry in validOldEntries)
                {
                    if (oldEntry != entryToKeep)
                    {
                        oldEntry.Status = EveCertStoreStatus.Deleted;
                        session.Update(oldEntry);
                    }
                }
                dbAction.Transaction.Commit();
            }

            // hier, weil wir Absender zugreifbar haben. 
            EveMain.Instance.LoadAnnahmeAgv(sender);

            // Installing is on by default when the configuration has no value. It also needs the
            // install mode returned by CertInfo.GetCertInstallMode to be non-null.
            if (DConfiguration.GetAppBool("Oluemp", "InstallCertificates", true))
            {
                var installData = CertInfo.GetCertInstallMode(Window.GetWindow(this));
                if (installData != null)
                {
                    // A fresh session is opened after the commit so that the newly Valid entry is
                    // visible. FirstOrDefault picks any one Valid P12 entry of the sender.
                    using (var session = DatabaseHelper.SessionFactory.OpenSession())
                    {
                        var entry = session.Query<EveCertStore>()
                            .FirstOrDefault(x => x.Absender == sender && x.CertStoreType == "P12" && x.Status == EveCertStoreStatus.Valid);
                        if (entry != null)
                        {
                            try
                            {
                                CertInfo.InstallCertificates(entry, installData.Item1, installData.Item2);
                            }
                            catch (Exception ex)
                            {
                                // Installation errors are shown but not rethrown, so the committed
                                // import stands.
                                ShowException("Fehler bei der Zertifikat-Installation", ex);
                            }
                        }
                    }
                }
            }
        }

        private void ShowException(string mainInstruction, Exception ex)
        {
            ShowException(mainInstruction, ex.Message, ex);
        }

        /// <summary>
        /// Shows an error task dialog with the message as content and the full exception text in
        /// the expandable section.
        /// </summary>
        private void ShowException(string mainInstruction, string content, Exception ex)
        {
            var td = new Ookii.Dialogs.Wpf.TaskDialog
                {
                    MainInstruction = mainInstruction,
                    AllowDialogCancellation = true,
                    ExpandedInformation = ex.ToString(),
                    Content = content,
                    WindowTitle = DOffice.Product,
                    MainIcon = TaskDialogIcon.Error,
                    CenterParent = true
                };
            td.Buttons.Add(new Ookii.Dialogs.Wpf.TaskDialogButton(ButtonType.Ok));
            td.ShowDialog(Window.GetWindow(this));
        }

        private void ImportP7C(string fileName)
        {
            ImportP7C(File.ReadAllBytes(fileName));
        }
        /// <summary>
        /// Reads a certificate response. First it polls the online order service for the sender's
        /// Requested entries with OE/OF request ids. A Finished order is downloaded, imported and
        /// the method returns. Otherwise the status of the first polled request decides whether to
        /// tell the user to retry or to offer a manual P7C import. With no online requests it goes
        /// straight to the file dialog. Every exception ends in one error dialog.
        /// </summary>
        private async void btnReadCertResponse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    OSTCOrderResult firstRequestStatus = null;
                    var certRequestsUsingHttp = new List<EveCertStore>();
                    using (var dbAction = new DbAction())
                    {
                        var absender = GetSender();
                        var certReqs = dbAction.Session.Query<EveCertStore>()
                            .Where(x => x.Status == EveCertStoreStatus.Requested
                                        && x.CertStoreType == CertStoreDatabase.ToString(CertStoreType)
                                        && x.CertStoreRequestId != null
                                        && x.Absender == absender
                                        && (x.CertStoreRequestId.StartsWith("OE") || x.CertStoreRequestId.StartsWith("OF"))) // we assume the system IDs start with OE for real or test systems and with OF for simulation systems
                            .ToList();
                        // The numeric part after the two-letter prefix sorts the requests, highest
                        // first, so "OE125" is polled before "OE124". A non-numeric suffix makes
                        // Convert.ToInt32 throw, which the outer catch reports.
                        certRequestsUsingHttp.AddRange(certReqs.OrderByDescending(x => Convert.ToInt32(x.CertStoreRequestId.Substring(2), 10)));

                        var senderId = SenderId.FromBnr(absender.Betriebsnummer);
                        OstcCertStore certStore = new OstcCertStore(dbAction.Session, absender);
                        var osClient = new OSTCClient(certStore, Network.Base.Production, Eve.Credentials.OstcV1) { Proxy = DInetConnection.CreateProxy() };

                        foreach (var certReq in certRequestsUsingHttp)
                        {
                            var result = await osClient.QueryOrderStatus(senderId, certReq.CertStoreRequestId);
                            if (result.Status == OSTCOrderStatus.Finished)
                            {
                                // Only the first Finished order is imported. Its downloaded
                                // certificates are exported as a serialized store and passed
                                // through the same ImportP7C path as a file.
                                ImportP7C((await osClient.DownloadCertificate(result.DownloadUrl)).Export(X509ContentType.SerializedStore));

                                UpdateCertInfo();
                                UpdateCertImportButton();

                                return;
                            }
                            // Only the status of the highest-numbered request that is not finished
                            // is kept for the message below.
                            if (firstRequestStatus == null)
                            {
                                firstRequestStatus = result;
                            }
                        }
                    }

                    if (certRequestsUsingHttp.Count != 0)
                    {
                        var sb = new StringBuilder();
                        bool useManualImport = false;
                        bool tryLater;
                        switch (firstRequestStatus.Status)
                        {
                            case OSTCOrderStatus.Waiting:
                                sb.AppendLine("Der Zertifikatsantrag wird noch nicht bearbeitet. Wurde der ausgedruckte Antrag an die OSTC gesandt?");
                                tryLater = true;
                                break;

                            case OSTCOrderStatus.Unknown:
                                sb.AppendLine("Der Zertifikatsantrag wird noch nicht bearbeitet.");
                                tryLater = true;
                                break;

                            case OSTCOrderStatus.Error:
                                sb.AppendLine("Der Zertifikatsantrag ist fehlgeschlagen.");
                                sb.AppendLine("Bitte setzen Sie sich mit der ITSG in Verbindung.");
                                tryLater = false;
                                break;

                            case OSTCOrderStatus.Rejected:
                                sb.AppendLine("Der Zertifikatsantrag kann aus unbekannten Gründen nicht abgeholt werden.");
                                sb.AppendLine("Bitte wiederholen Sie die Abholung zu einem späteren Zeitpunkt oder setzen Sie sich mit der Velquor-Hotline in Verbindung.");
                                useManualImport = true;
                                tryLater = false;
                                break;

                            default:
                                sb.AppendLine("Der Zertifikatsantrag ist noch in Bearbeitung.");
                                tryLater = true;
                                break;
                        }

                        // In the retry branch the user only gets an information message and the
                        // method returns. In the other branch the Yes/No answer alone decides
                        // whether the manual file import follows.
                        if (tryLater)
                        {
                            sb.AppendLine("Bitte wiederholen Sie die Abholung zu einem späteren Zeitpunkt.");
                            MessageBox.Show(sb.ToString(), Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            sb.AppendLine("Wollen Sie manuell eine P7C-Datei importieren?");
                            useManualImport = MessageBox.Show(sb.ToString(), Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                        }
                        if (!useManualImport)
                            return;
                    }
                }
                //wir machen doch einen normalen import
                var openFileDialog = new OpenFileDialog
                {
                    Title = "P7C-Datei auswählen...",
                    Filter = "P7C-Datei|*.p7c|Alle Dateien|*.*",
                    CheckFileExists = true,
                    CheckPathExists = true,
                };
                if (!(openFileDialog.ShowDialog(Window.GetWindow(this)) ?? false))
                {
                    return;
                }
                using (new WaitCursor())
                {
                    ImportP7C(openFileDialog.FileName);
                }
                UpdateCertInfo();
                UpdateCertImportButton();
            }
            catch (Exception ex)
            {
                // Errors from polling, download, import or the file are all shown in one task
                // dialog, with the full exception in the expandable footer.
                string content = $"{ex.Message}\n\nUrsachen dafür könnten sein, dass die Datei defekt ist oder das Nutzer-Zertifikat nicht gefunden werden konnte.";
                TaskDialogInterop.TaskDialog.Show(new TaskDialogOptions
                {
                    Owner = Window.GetWindow(this),
                    CommonButtons = TaskDialogCommonButtons.Close,
                    MainIcon = VistaTaskDialogIcon.Error,
                    Title = Olump.Properties.Resources.AppTitle,
                    MainInstruction = "Beim Einlesen der Zertifikats-Antwort ist ein Fehler aufgetreten.",
                    Content = content,
                    ExpandedInfo = ex.ToString(),
                    ExpandedByDefault = false,
                    ExpandToFooter = true
                });
            }
        }

        /// <summary>
        /// Releasing Ctrl clears the flag. Every key release also refreshes the button, so the
        /// import/password mode follows the Ctrl state.
        /// </summary>
        private void SvSettings_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _CtrlKeyPressed = false;
            UpdateCertImportButton();
        }

        /// <summary>
        /// Pressing Ctrl sets the flag, and the refresh right after switches the button to import
        /// mode even when a certificate already exists.
        /// </summary>
        private void SvSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _CtrlKeyPressed = true;
            UpdateCertImportButton();
        }

    }
}
