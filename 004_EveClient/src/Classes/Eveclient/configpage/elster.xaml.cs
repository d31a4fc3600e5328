/*
 * Backs a WPF settings page for setting up ELSTER authentication for the current sender. There are
 * two modes: a software certificate imported from a PFX/P12 file and stored in the database
 * (Basic), or a certificate read through a PKCS#11 smart card or stick driver (Plus). The driver
 * list is built once from two embedded XML resources and bound to the SmartCardDriver combo box,
 * and the selected entry decides which driver file the cached certificate store is opened with.
 * GetCertInfo is the shared path that reads validity data for either mode, and UpdateCertInfo
 * turns its result or its CertStoreException into status text. Several methods raise the main
 * window's UseElsterFromOluempLevel counter and lower it in a finally block, so the count stays
 * balanced on early returns and exceptions.
 */
using QUANEDEX.Olump.Properties;
using Quanedex.Common.Dialogs;
using Quanedex.Elster.Eric;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using Quanedex.LicenseInformation;
using Eve;
using Eve.Exception;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Quanedex.Oluemp.Dialogs;
using Eve.Crypt;
using log4net;

namespace QUANEDEX.Olump.ConfigPage
{
    /// <summary>
    /// Interaction logic for Elster.xaml
    /// </summary>
    public partial class Elster : UserControl
    {
        /// <summary>
        /// Der Logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cache behind SmartCardDrivers; filled by LoadDrivers on first access and never reloaded
        /// afterwards.
        /// </summary>
        private List<CertificateSelectorSig> _smartCards;

        /// <summary>
        /// Zertifikate im Windows-Zertifikatsspeicher.
        /// </summary>
        private const CertStoreEntryType CertTypeStore = CertStoreEntryType.Elster;

        /// <summary>
        /// Cached certificate store for the selected driver; replaced by the SmartCard getter when
        /// the selected driver's file name no longer matches its path.
        /// </summary>
        private EricZertifikatsspeicher _smartCard;
        /// <summary>
        /// Owner window whose UseElsterFromOluempLevel counter is raised around driver and
        /// certificate work.
        /// </summary>
        private MainWindow _mainWindow;


        /// <summary>
        /// Lazy iterator: the embedded resource is opened only when enumeration starts and disposed
        /// when it ends, so load and parse errors surface in the caller's enumeration (LoadDrivers
        /// catches them).
        /// </summary>
        private IEnumerable<CertificateSelectorSig> CreateForSecuritySticks()
        {
            using (var res = GetType().Assembly.GetManifestResourceStream("QUANEDEX.Olump.Resources.sicherheitssticks.xml"))
            {
                // Alle SmartCard-Treiber einlesen
                var xmlSmartCardSlots = XDocument.Load(res);
                foreach (var xmlStick in xmlSmartCardSlots.Elements("sicherheitssticks").Elements("stick"))
                {
                    // The driver comes from the optional win32dll attribute, trimmed; a stick
                    // without that attribute yields a null Driver.
                    var driverFile = xmlStick.Attributes("win32dll").Select(x => x.Value).FirstOrDefault()?.Trim();

                    // The display name is the trimmed text content of the stick element.
                    yield return new CertificateSelectorSig
                    {
                        Name = xmlStick.Value.Trim(),
                        Driver = driverFile
                    };
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as CreateForSecuritySticks, reading the card list resource instead.
        /// </summary>
        private IEnumerable<CertificateSelectorSig> CreateForSecurityCards()
        {
            using (var res = GetType().Assembly.GetManifestResourceStream("QUANEDEX.Olump.Resources.signaturkarten.xml"))
            {
                // Alle SmartCard-Treiber einlesen
                var xmlSmartCardSlots = XDocument.Load(res);
                foreach (var xmlStick in xmlSmartCardSlots.Elements("signaturkarten").Elements("karte"))
                {
                    var driverFile = xmlStick.Attributes("win32dll").Select(x => x.Value).FirstOrDefault()?.Trim();

                    // Name falls back from the bezeichnung child element to the description
                    // attribute, then to the Name attribute, and finally to a fixed placeholder,
                    // so it is never null.
                    yield return new CertificateSelectorSig
                    {
                        Name = (xmlStick.Element("bezeichnung")?.Value ??
                               xmlStick.Attribute("description")?.Value ??
                               xmlStick.Attribute("Name")?.Value ?? ":(").Trim(),
                        Driver = driverFile
                    };
                }
            }
        }

        /// <summary>
        /// Lazily loaded driver list: sticks first, then cards, or an empty list if loading failed.
        /// </summary>
        public List<CertificateSelectorSig> SmartCardDrivers =>
            _smartCards ?? (_smartCards = LoadDrivers());

        /// <summary>
        /// The combo box's current selection, or null when nothing is selected.
        /// </summary>
        private CertificateSelector SelectedSmartCardSlot => (CertificateSelector)SmartCardDriver.SelectedValue;

        /// <summary>
        /// Returns a certificate store for the selected driver, or null when no driver is selected,
        /// the driver file cannot be found, or opening it throws (the error is logged). The store
        /// is only recreated when the selected driver's file name differs from the cached store's
        /// file name, so repeated reads reuse one instance.
        /// </summary>
        private EricZertifikatsspeicher SmartCard
        {
            get
            {
                _mainWindow.UseElsterFromOluempLevel += 1;

                try
                {
                    var driver = SelectedSmartCardSlot;
                    if (driver == null)
                        return null;

                    // Compared by file name only, so a cached store opened from a full path still
                    // matches a driver entry that lists just the DLL name.
                    if (_smartCard == null || Path.GetFileName(_smartCard.Path) != driver.Driver)
                    {
                        try
                        {
                            // A null path means the driver is not installed; the cache is cleared
                            // rather than keeping a store for a different driver.
                            var dllPath = EveMain.FindDriverPath(driver.Driver);
                            if (dllPath == null)
                                _smartCard = null;
                            else
                                _smartCard = new EricZertifikatsspeicher(dllPath);
                        }
                        catch (Exception ex)
                        {
                            _smartCard = null;

                            _logger.Error(ex.Message, ex);
                        }
                    }


                    return _smartCard;
                }
                finally
                {
                    _mainWindow.UseElsterFromOluempLevel -= 1;
                }
            }
        }

        /// <summary>
        /// True when at least one Elster-type certificate row exists whose company number and
        /// sender both match the given sender; any row counts, whatever its status.
        /// </summary>
        private bool HasCertificate(AbsenderOnlineversand sender)
        {
            using (var dba = new DbAction())
                return dba.Session.Query<EveCertStore>()
                    .Where(x => x.CertStoreBn == sender.Betriebsnummer &&
                                x.CertStoreType == CertStoreDatabase.ToString(CertTypeStore))
                    .Where(x => x.Absender == sender)
                    .Count() != 0;
        }

        /// <summary>
        /// The hosting window's config when this page sits in a ConfigWindow; null otherwise,
        /// including before the control is attached to a window.
        /// </summary>
        private ConfigData GetConfigData()
        {
            return Window.GetWindow(this) is ConfigWindow win ? win.Config : null;
        }

        /// <summary>
        /// Prefers the hosting ConfigWindow's data and falls back to the DataContext; returns null
        /// when neither is available.
        /// </summary>
        private AbsenderOnlineversand GetSender()
        {
            return GetConfigData() != null ?
                GetConfigData().Absender :
                ((ConfigData)DataContext)?.Absender;
        }

        /// <summary>
        /// With a ConfigWindow host the window's company name is used; otherwise Name1 of the
        /// DataContext sender.
        /// </summary>
        private string GetCompanyName()
        {
            var configData = GetConfigData();
            return configData != null ?
                configData.CurrentCompanyName :
                ((ConfigData)DataContext)?.Absender?.Name1;
        }

        /// <summary>
        /// Reads the public key size, signature algorithm and validity range of the certificate for
        /// the given mode. A null mode is taken from the radio buttons, and None is chosen when
        /// neither is checked. The method never returns null: when no certificate info can be
        /// produced, it ends in a CertStoreException, which UpdateCertInfo and the button handlers
        /// show as a message.
        /// </summary>
        private Eve.Crypt.CertInfoPoco GetCertInfo(AbsenderOnlineversand absender, ElsterAuthenticationMode? authMode)
        {
            authMode = authMode ?? (ElsterAuthBasic.IsChecked == true ? ElsterAuthenticationMode.Basic :
                (ElsterAuthPlus.IsChecked == true ? ElsterAuthenticationMode.Plus :
                ElsterAuthenticationMode.None));

            // die Variante ohne Stick
            if (authMode == ElsterAuthenticationMode.Basic)
            {
                using (var dba = new DbAction())
                {
                    // Basic mode needs the company number because stored certificates are looked
                    // up per sender.
                    if (string.IsNullOrEmpty(absender?.Betriebsnummer))
                        throw new CertStoreException("Betriebsnummer ist nicht gesetzt.");

                    // Only entries with status Valid are loaded; older imports are set to
                    // Cancelled by ImportCertFile.
                    var cert = CertStoreDatabase.LoadCert(absender, CertStoreEntryType.Elster, EveCertStoreStatus.Valid);
                    if (cert != null)
                    {
                        try
                        {
                            using (var eci = new EveCertificateInfo(cert))
                            {
                                // Dates arrive as text of year through second followed by a zone
                                // designator, parsed with the invariant culture.
                                var props = eci.GetCertificateProperties().Verschluesselungszertifikateigenschaften;
                                return new Eve.Crypt.CertInfoPoco
                                {
                                    PubKeySize = (int)props.PublicKeyBitLength,
                                    SigAlgo = props.Signaturalgorithmus,
                                    StartDatum =
                                        DateTime.ParseExact(props.AusgestelltAm, "yyyyMMddHHmmssK",
                                            System.Globalization.CultureInfo.InvariantCulture),
                                    EndDatum = DateTime.ParseExact(props.GueltigBis, "yyyyMMddHHmmssK",
                                            System.Globalization.CultureInfo.InvariantCulture)
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            // A certificate that cannot be read is only logged here, and control
                            // falls through to the final "no certificate" exception.
                            _logger.Warn(ex.Message, ex);
                        }
                    }
                }
            }
            else if (authMode == ElsterAuthenticationMode.Plus)
            {
                // Reading SmartCard may open the driver; null here splits into two messages
                // depending on whether a driver was selected at all.
                var smartCard = SmartCard;
                if (smartCard == null)
                    throw SelectedSmartCardSlot != null ? new CertStoreException("Keine Signaturkarte gefunden.") : new CertStoreException("Kein SmartCard-Treiber ausgewählt.");

                try
                {
                    using (var cert = smartCard.Open())
                    {
                        var props = cert.GetCertificateProperties().Verschluesselungszertifikateigenschaften;
                        return new Eve.Crypt.CertInfoPoco
                        {
                            PubKeySize = (int)props.PublicKeyBitLength,
                            SigAlgo = props.Signaturalgorithmus,
                            StartDatum =
                                DateTime.ParseExact(props.AusgestelltAm, "yyyyMMddHHmmssK",
                                    System.Globalization.CultureInfo.InvariantCulture),
                            EndDatum = DateTime.ParseExact(props.GueltigBis, "yyyyMMddHHmmssK",
                                    System.Globalization.CultureInfo.InvariantCulture)
                        };
                    }
                }
                catch (Exception ex)
                {
                    // Any failure opening the store or reading its properties is rewrapped so
                    // callers only have to catch CertStoreException.
                    throw new CertStoreException("Die Smartcard oder ELSTER-Stick konnte nicht gefunden werden", ex);
                }
            }


            // Reached for mode None, for Basic with no valid stored certificate, and for Basic
            // when reading that certificate failed.
            throw new CertStoreException("Kein Zertifikat ausgewählt.");
        }


        #region StandardCompanyNumber
        /// <summary>
        /// Read-only dependency property: only this class can set it through the key, and
        /// UpdateCertInfo sets it to the company number in Basic mode and to empty otherwise.
        /// </summary>
        internal static readonly DependencyPropertyKey StandardCompanyNumberKey = DependencyProperty.RegisterReadOnly(
            "StandardCompanyNumber", typeof(string), typeof(Elster),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty StandardCompanyNumberProperty = StandardCompanyNumberKey.DependencyProperty;

        public string StandardCompanyNumber
        {
            get { return (string)GetValue(StandardCompanyNumberProperty); }
        }
        #endregion StandardCompanyNumber

        /// <summary>
        /// The main window is kept for its UseElsterFromOluempLevel counter.
        /// </summary>
        public Elster(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
        }

        /// <summary>
        /// Refreshes status text whenever new ConfigData is bound. With no sender, only the
        /// certificate info is refreshed; in Basic mode that shows the missing company number
        /// message.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var data = (ConfigData)e.NewValue;
            if (data != null && data.Absender != null)
            {
                UpdateCertInfo(data.Absender);
                UpdateCertImportButton(data.Absender);
            }
            else
                UpdateCertInfo(null);
        }

        /// <summary>
        /// Importing is only allowed once the sender has a non-empty company number, because stored
        /// certificates are keyed by it.
        /// </summary>
        private bool CanImportCert(string betriebsnummer)
        {
            return !string.IsNullOrEmpty(betriebsnummer);
        }

        private void UpdateCertImportButton()
        {
            UpdateCertImportButton(GetSender());
        }

        private void UpdateCertImportButton(AbsenderOnlineversand sender)
        {
            var canImport = CanImportCert(sender.Betriebsnummer);
            this.btnImportCert.IsEnabled = CanImportCert(sender.Betriebsnummer);
        }

        private void UpdateCertInfo()
        {
            UpdateCertInfo(GetSender());
        }

        /// <summary>
        /// The Basic status box is always refreshed; the stick status box only while Plus is
        /// checked, so the driver is not opened otherwise.
        /// </summary>
        private void UpdateCertInfo(AbsenderOnlineversand absender)
        {
            UpdateCertInfo(absender, this.CertStatusInfo, ElsterAuthenticationMode.Basic);

            if (ElsterAuthPlus.IsChecked == true)
                UpdateCertInfo(absender, this.CertStatusInfoStick, ElsterAuthenticationMode.Plus);
        }

        private void UpdateCertInfo(TextBox textBox, ElsterAuthenticationMode authMode)
        {
            UpdateCertInfo(GetSender(), textBox, authMode);
        }

        /// <summary>
        /// Writes a one-line status into the text box. Example: a certificate ending 10 days and 3
        /// hours from now gives (EndDatum - now).Days = 10, so it reads as valid for 10 more days;
        /// an end date before now reads as invalid. Only CertStoreException is shown as text; other
        /// exceptions propagate after the counter is lowered.
        /// </summary>
        private void UpdateCertInfo(AbsenderOnlineversand absender, TextBox textBox, ElsterAuthenticationMode authMode)
        {
            _mainWindow.UseElsterFromOluempLevel += 1;

            try
            {
                var betriebsnummer = absender?.Betriebsnummer;
                try
                {
                    // Clearing and setting null before the final value means bindings see a change
                    // even when the new company number equals the old one.
                    ClearValue(StandardCompanyNumberKey);
                    SetValue(StandardCompanyNumberKey, null);
                    // In Plus mode the standard company number is empty, since the stick
                    // certificate does not depend on it.
                    var standardCompanyNumber = ElsterAuthBasic.IsChecked != true ? string.Empty : betriebsnummer;
                    SetValue(StandardCompanyNumberKey, standardCompanyNumber);
                    var info = GetCertInfo(absender, authMode);
                    var now = System.DateTime.Now;
                    if (info != null && info.EndDatum >= now)
                        textBox.Text = String.Format("Das Zertifikat ist noch {0} Tag(e) gültig.", (info.EndDatum - now).Days);
                    else
                        textBox.Text = "Das Zertifikat ist ungültig";
                }
                catch (CertStoreException ex)
                {
                    textBox.Text = ex.Message;
                }
            }
            finally
            {
                _mainWindow.UseElsterFromOluempLevel -= 1;
            }
        }

        /// <summary>
        /// Shows details of the stored Basic certificate; a CertStoreException becomes an
        /// information box instead of a dialog.
        /// </summary>
        private void btnCertInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var config = (ConfigData)DataContext;

                var info = GetCertInfo(config.Absender, ElsterAuthenticationMode.Basic);
                var ci = new CertInfoElster(config.Absender, info)
                {
                    Owner = Window.GetWindow(this),
                };
                ci.ShowDialog();
            }
            catch (CertStoreException ex)
            {
                MessageBox.Show(Window.GetWindow(this), ex.Message, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Same as btnCertInfo_Click but reads the certificate through the selected smart card
        /// driver.
        /// </summary>
        private void btnCertInfoStick_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var config = (ConfigData)DataContext;

                var info = GetCertInfo(config.Absender, ElsterAuthenticationMode.Plus);
                var ci = new CertInfoElster(config.Absender, info)
                {
                    Owner = Window.GetWindow(this),
                };
                ci.ShowDialog();
            }
            catch (CertStoreException ex)
            {
                MessageBox.Show(Window.GetWindow(this), ex.Message, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Lets the user pick a PFX/P12 file and passes it to ImportCertFile; cancelling the dialog
        /// ends without changes.
        /// </summary>
        private void btnImportCert_Click(object sender, RoutedEventArgs e)
        {
            var sender1 = GetSender();
            if (CanImportCert(sender1.Betriebsnummer))
            {
                string certFileName;
                try
                {
                    var dberb = new Microsoft.Win32.OpenFileDialog
                    {
                        Filter = "PFX-Datei|*.pfx;*.p12",
                        CheckFileExists = true,
                        CheckPathExists = true,
                        Title = "PFX-Datei auswählen..."
                    };
                    if (dberb.ShowDialog(Window.GetWindow(this)) != true)
                        return;

                    certFileName = dberb.FileName;
                }
                catch
                {
                    var dlg = new Microsoft.Win32.OpenFileDialog
                    {
                        Filter = "PFX-Datei|*.pfx;*.p12",
                        CheckFileExists = true,
                        CheckPathExists = true,
                        Title = "PFX-Datei auswählen...",
                        InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    };
                    if (dlg.ShowDialog(Window.GetWindow(this)) != true)
                        return;

                    certFileName = dlg.FileName;
                }

                ImportCertFile(sender1, certFileName);
            }
        }

        /// <summary>
        /// Returns null when the certificate is currently valid and carries a private key;
        /// otherwise a German reason. Any exception while reading the blob is returned as its
        /// message, so the caller treats it as a rejection.
        /// </summary>
        private string GetCertError(byte[] blob, SecureString password)
        {
            try
            {
                var now = DateTime.Now;

                var info = App.GetCertInfo(GetSender(), blob, password);

                // The start date is checked before the end date, so a certificate that is both not
                // yet valid and expired reports "not yet valid".
                if (info.StartDatum > now)
                    return "Das Zertifikat ist noch nicht gültig";
                if (info.EndDatum < now)
                    return "Das Zertifikat ist abgelaufen";

                if (!info.Certificate.HasPrivateKey)
                    return "Das Zertifikat ist unvollständig. Im Zertifikat muss auch der private Schlüssel enthalten sein.";

                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Asks for the password, checks the file, then replaces the sender's stored certificate in
        /// one transaction. The order matters: the file is only stored once it imports with at
        /// least two certificates and passes GetCertError.
        /// </summary>
        private void ImportCertFile(AbsenderOnlineversand sender, string certFileName)
        {
            var pdlg = new PasswordWindow("Bitte tragen Sie hier Ihr Passwort für Ihr Elster-Zertifikat ein.", Eve.EveCertificateInfo.SmartCardCredentialRealm)
            {
                Owner = Window.GetWindow(this),
            };
            if (pdlg.ShowDialog() != true)
                return;

            var blob = File.ReadAllBytes(certFileName);

            var coll = new X509Certificate2Collection();
            Exception firstEx = null;
            try
            {
                // The SecureString is turned into a plain string because
                // X509Certificate2Collection.Import takes a string password; an import error is
                // kept so it can be shown as detail.
                coll.Import(blob, CertStoreDatabase.ToString(pdlg.DecryptedPassword), X509KeyStorageFlags.Exportable);
            }
            catch (Exception ex)
            {
                firstEx = ex;
            }
            // Fewer than two certificates, including zero after a failed import, is rejected as
            // not an ELSTER certificate.
            if (coll.Count < 2)
            {
                var msg = new StringBuilder();
                msg.Append("Die ausgewählte Datei ist kein ELSTER-Zertifikat.");
                if (firstEx != null)
                {
                    msg.AppendLine();
                    msg.AppendFormat("Details: {0}", firstEx.Message);
                }
                MessageBox.Show(Window.GetWindow(this), msg.ToString(), Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            string certValidationError;
            if ((certValidationError = GetCertError(blob, pdlg.DecryptedPassword)) != null)
            {
                // The validation text is passed through the error cleanup helper before it is
                // shown.
                MessageBox.Show(Window.GetWindow(this), String.Format("Das Zertifikat wurde aus folgendem Grund abgewiesen:\n{0}", QUANEDEX.Olump.Utils.ErrorMessageCleanup.CleanupChilkatErrorLog(certValidationError)), Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Cancelling the earlier Valid entries and creating the new one share one DbAction, so
            // both are committed together and the sender is left with a single Valid Elster entry
            // from this import.
            using (var dba = new DbAction())
            {
                // Alte Einträge für diesen Absender auf "Ungültig" setzen.
                dba.Session.Query<EveCertStore>()
                    .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertTypeStore))
                    .Where(x => x.Status == EveCertStoreStatus.Valid)
                    .Where(x => x.Absender == sender)
                    .ToList().ForEach(x =>
                    {
                        x.Status = EveCertStoreStatus.Cancelled;
                        dba.Session.Update(x);
                    });

                var cert = CertStoreDatabase.CreateCert(sender, CertTypeStore, EveCertStoreStatus.Valid);
                // The original file bytes are stored with the entered password rather than the
                // re-exported collection.
                CertStoreDatabase.SaveP12(cert, blob, null, pdlg.DecryptedPassword);

                dba.Transaction.Commit();
            }

            // Refreshes status text and the import button from the sender now stored in the data.
            UpdateCertInfo();
            UpdateCertImportButton();
        }


        private void ElsterAuthBasic_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCertInfo();
        }

        /// <summary>
        /// Currently only refreshes the certificate status text.
        /// </summary>
        private void UpdateCertSelectionValidation()
        {
            UpdateCertInfo();
        }

        private void ElsterAuthPlus_Checked(object sender, RoutedEventArgs e)
        {
            UpdateCertSelectionValidation();
        }

        /// <summary>
        /// Binds the driver list and hooks window closing so driver selection changes do not
        /// refresh status while the window closes.
        /// </summary>
        private void ElsterAuth_Loaded(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Closing += (s, args) =>
                {
                    SmartCardDriver.SelectionChanged -= SmartCardDriver_SelectionChanged;
                    // If an earlier Closing handler already cancelled the close, the handler is
                    // attached again so the page keeps reacting.
                    if (args.Cancel)
                        SmartCardDriver.SelectionChanged += SmartCardDriver_SelectionChanged;
                };
            }

            SmartCardDriver.ItemsSource = SmartCardDrivers;
        }

        /// <summary>
        /// Because both sources are lazy iterators, ToList runs them inside this try; any resource
        /// or XML error yields an empty list and is logged.
        /// </summary>
        private List<CertificateSelectorSig> LoadDrivers()
        {
            try
            {
                return CreateForSecuritySticks().Concat(CreateForSecurityCards()).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return new List<CertificateSelectorSig>();
            }
        }

        /// <summary>
        /// Refreshes the status and, for a driver whose file name contains a fixed substring, shows
        /// a notice that support for this stick is ending.
        /// </summary>
        private void SmartCardDriver_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCertSelectionValidation();
            var drv = (CertificateSelector)SmartCardDriver.SelectedValue;
            if (!drv.IsEmpty && drv.Driver.Contains("starsignpkcs11"))
            {
                MessageBox.Show(
                    $"Der Sicherheitsstick \"{drv.Name}\" wird nur noch bis 28.02.2019 unterstützt.\n" +
                    "Sollten Sie diesen Sicherheitsstick nutzen, achten Sie bitte darauf rechtzeitig einen neuen\n" +
                    "Sicherheitsstick zu beschaffen (www.sicherheitsstick.de) um bei der Verlängerung Ihres\n" +
                    "Zugangs im Februar 2019 auf diesen neuen Sicherheitsstick wechseln zu können." +
                    "Im Rahmen der\nVerlängerung Ihres Zugangs ist daher ein Stickwechsel durchzuführen." +
                    "Eine Verlängerung Ihres\nZugangs mit dem aktuell eingesetzten Sicherheitsstick ist nicht möglich.",
                    "Support für den Sicherheitsstick läuft ab", MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Probes every known driver with FindDriverPath and selects the first one found, trying
        /// the currently selected driver last.
        /// </summary>
        private void DetectSmartCardDriver_Click(object sender, RoutedEventArgs e)
        {
            _mainWindow.UseElsterFromOluempLevel += 1;
            try
            {
                var drv = (CertificateSelector)SmartCardDriver.SelectedValue;
                CertificateSelector selectedDriver = drv == null || drv.IsEmpty ? null : drv;
                string selectedDriverFile = selectedDriver == null || string.IsNullOrEmpty(selectedDriver.Driver) ? string.Empty :
                    Path.GetFileName(selectedDriver.Driver);

                // Liste der Treiber in der sortierten Reihenfolge das ausgewählte Item an die letzte Stelle rücken.
                var unselectedCardDrivers = SmartCardDrivers
                    .SkipWhile(x => selectedDriver != null && !string.IsNullOrEmpty(selectedDriver.Driver) && x.Driver != selectedDriverFile)
                    .SkipWhile(x => selectedDriver != null && !string.IsNullOrEmpty(selectedDriver.Driver) && x.Driver == selectedDriverFile)
                    .ToList();
                var precedingDrivers = SmartCardDrivers
                    .TakeWhile(x => selectedDriver != null && !string.IsNullOrEmpty(selectedDriver.Driver) && x.Driver != selectedDriverFile)
                    .ToList();
                var allDrivers = new List<CertificateSelectorSig>();

                allDrivers.AddRange(unselectedCardDrivers);
                allDrivers.AddRange(precedingDrivers);
                if (selectedDriver != null)
                {
                    // The first entry whose driver matches the selected file name is appended at
                    // the end.
                    var firstCloneToSelectedDriver = SmartCardDrivers.First(x => x.Driver == selectedDriverFile);
                    if (firstCloneToSelectedDriver != null)
                        allDrivers.Add(firstCloneToSelectedDriver);
                }

                CertificateSelectorSig foundCard = null;
                try
                {
                    txtInfo.Text = "Bitte haben Sie etwas Geduld. Der Treiber für Ihre Hardware wird gesucht.";
                    Cursor = Cursors.Wait;
                    foreach (var csselem in allDrivers)
                    {
                        try
                        {
                            // The probes run on the UI thread; an empty call at ApplicationIdle
                            // priority lets the dispatcher handle queued work such as drawing the
                            // wait text and cursor first.
                            this.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            if (!string.IsNullOrEmpty(EveMain.FindDriverPath(csselem.Driver)))
                            {
                                foundCard = csselem;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A driver that throws while it is looked up is logged and skipped, so
                            // one broken entry does not stop the search.
                            _logger.Error(string.Format("Das Modul für den PKCS#11-Treiber {0} konnte nicht geladen werden.", csselem.Driver), ex);
                        }
                    }

                    if (foundCard == null)
                    {
                        MessageBox.Show(Window.GetWindow(this), "Keine SmartCard über PKCS#11 gefunden.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                finally
                {
                    // Cursor and info text are reset in every case, including the early return
                    // when nothing was found.
                    Cursor = null;
                    txtInfo.Text = string.Empty;
                }

                // Setting the selection also raises SelectionChanged, and the status is then
                // refreshed again explicitly.
                SmartCardDriver.SelectedValue = foundCard;
                UpdateCertSelectionValidation();
            }
            finally
            {
                _mainWindow.UseElsterFromOluempLevel -= 1;
            }
        }

        /// <summary>
        /// Opens the selected driver's store and reads the certificate properties to check that the
        /// card or stick is usable. It reports the outcome in a message box and changes no state
        /// beyond the cached store.
        /// </summary>
        private void TestSmartCardDriver_Click(object sender, RoutedEventArgs e)
        {
            var smartCard = SmartCard;
            if (smartCard == null)
            {
                var msg = SelectedSmartCardSlot == null ? "Kein SmartCard-Treiber ausgewählt." : "Keine Signatur-Karte gefunden.";
                MessageBox.Show(Window.GetWindow(this), msg, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                using (var cert = smartCard.Open())
                {
                    // Null properties are treated as a failed test even though opening succeeded.
                    if (cert.GetCertificateProperties() == null)
                    {
                        MessageBox.Show(Window.GetWindow(this), "Zertifikatseigenschaften sind nicht abfragbar.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Window.GetWindow(this), "Es wurden keine verwendbaren Zertifikate gefunden. Ist die Karte bzw. der Stick richtig eingesteckt und der erforderliche Treiber installiert?" + "\n\n" + "Die genaue Fehlerbezeichnung lautet: " + ex.Message, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            MessageBox.Show(Window.GetWindow(this), "Entschlüsselung und Signatur wurden fehlerfrei ausgeführt.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
