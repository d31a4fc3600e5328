/*
 * Runs a two-page WPF wizard that collects sender and billing data for a trust-center certificate
 * request, builds a PKCS#10 request, sends it over HTTP or by mail, records it in the database and
 * prints a request form. Window_Loaded shows the first page. ShowPage then validates and commits
 * the shared BindingGroup on forward moves and cancels it on backward moves, while Window_Error
 * feeds validation texts into _ErrorMessages. On the last page ExecFinish runs
 * CreateItsgCertificate, whose mode depends on the Shift and Ctrl state that the key handlers
 * record. The sender's active certificate entry supplies the default password and decides whether
 * a request is a follow-up, and FixupCertChain may rewrite that entry in the database.
 */
namespace QUANEDEX.Olump.ConfigPage.HealthInsuranceFundCert
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Quanedex.Common.DbUtil;
    using Quanedex.Common.OSTC;
    using Quanedex.Common.OSTC.V1;
    using Quanedex.Entities;
    using Microsoft.Win32;

    using NHibernate;

    using Eve.Crypt;

    #endregion

    /// <summary>
    /// Interaktionslogik für CreateCert.xaml
    /// </summary>
    public partial class CreateCert
    {
        /// <summary>
        /// Set by Window_KeyDown and cleared by Window_KeyUp. CreateItsgCertificate reads this
        /// together with _CtrlPressed to pick designer, mail-only or key-from-disk mode, then
        /// resets both flags.
        /// </summary>
        private bool _ShiftPressed;
        private bool _CtrlPressed;

        /// <summary>
        /// One logger for the class, named after the declaring type's full name. The static
        /// FixupCertChain also uses it.
        /// </summary>
        private static log4net.ILog _logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName);

        /// <summary>
        /// The active certificate entry is looked up before InitializeComponent, so the bindings
        /// created from XAML already see the prefilled passwords.
        /// </summary>
        public CreateCert(AbsenderOnlineversand absender)
        {
            this._CreationInfo = new CertCreationInfo(absender);
            // Null when the sender has no valid P12 entry; in that case both password fields stay
            // empty for the user to fill in.
            EveCertStore activeCertEntry = LoadActiveCertEntry(this._CreationInfo.Sender.Betriebsnummer);
            if (activeCertEntry != null)
            {
                // Both the password and its repetition get the decrypted stored password, so a
                // password-match check on the page passes without retyping.
                this._CreationInfo.CertPassword = this._CreationInfo.RepeatedCertPassword = CertStoreDatabase.ToString(CertStoreDatabase.DecryptPassword(activeCertEntry.CertStorePwd));
            }

            this.InitializeComponent();
        }

        /// <summary>
        /// Binding source for both wizard pages and data source for the printed report. It starts
        /// as a copy of the sender's master data, and the user may then override the certificate
        /// and billing fields.
        /// </summary>
        public class CertCreationInfo
        {
            public CertCreationInfo(Quanedex.Entities.AbsenderOnlineversand absender)
            {
                this.Sender = absender;
                // CertCompanyName and Company both start from Name1. The billing-address check in
                // CreateApplicationData therefore finds no difference unless the user edits one of
                // them.
                this.CertCompanyName = this.Sender.Name1;
                // Salutation is derived from IstFrau: true gives "Frau", false gives "Herr".
                this.Title = this.Sender.IstFrau ? "Frau" : "Herr";
                this.CertName = this.Sender.Ansprechpartner;
                this.Company = this.Sender.Name1;
                this.Street = this.Sender.Strasse;
                this.PostalCode = this.Sender.PLZ;
                this.City = this.Sender.Ort;
            }

            public Quanedex.Entities.AbsenderOnlineversand Sender { get; private set; }

            public CertificateIdentification? Identification { get; set; }

            public string CustomerPassword { get; set; }
            public string CertCompanyName { get; set; }
            public string Title { get; set; }
            public string CertName { get; set; }
            public string Company { get; set; }
            public string Street { get; set; }
            public string PostalCode { get; set; }
            public string City { get; set; }
            public string Comment1 { get; set; }
            public string Comment2 { get; set; }
            public string Comment3 { get; set; }
            public string CertPassword { get; set; }
            public string RepeatedCertPassword { get; set; }
            /// <summary>
            /// Public-key hash in the spaced form produced by ReformatHash. It is filled during
            /// certificate creation so that the printed request form can show it.
            /// </summary>
            public string HashCode { get; set; }
            /// <summary>
            /// Set to true by SendCertRequestViaMail and to false by SendCertRequestViaHttp. It
            /// records which channel carried the request.
            /// </summary>
            public bool SendUsingMail { get; set; }

            /// <summary>
            /// Set once per creation run. The data folder name and the request's date and time
            /// fields are all derived from it.
            /// </summary>
            public DateTime RequestTimestamp { get; set; }
        }

        /// <summary>
        /// Validation texts collected by Window_Error. A non-empty list blocks forward navigation
        /// and finishing, and it is cleared when the user moves back.
        /// </summary>
        private IList<string> _ErrorMessages = new List<string>();
        private CertCreationInfo _CreationInfo;
        private List<UserControl> _Pages;
        /// <summary>
        /// Null until the first page has been shown. ShowPage uses the null case to skip validation
        /// on the initial display.
        /// </summary>
        private int? _CurrentPage;

        /// <summary>
        /// appSettings key that can override the default recipient used by SendCertRequestViaMail.
        /// </summary>
        private const string ItsgCertRequestEmailAddressKey = "itsg-cert-request-email-address";

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The page order here defines navigation: index 0 is the first page, and the last
            // index turns the forward button into the finish button.
            this._Pages = new List<UserControl> { new Page1(), new Page2() };
            this.DataContext = this._CreationInfo;
            this.ActivatePage(0);
        }

        private void ActivatePage(int pageIndex)
        {
            // When ShowPage refuses the switch because validation failed, neither the buttons nor
            // _CurrentPage change, so the user stays on the same page.
            if (!this.ShowPage(pageIndex))
            {
                return;
            }

            this.UpdateNavigationButtons(pageIndex);
            this._CurrentPage = pageIndex;
        }

        /// <summary>
        /// Returns false and shows the collected messages in two cases: when UpdateSources rejects
        /// a binding, and when Window_Error has queued errors. Callers commit the BindingGroup only
        /// after a true result.
        /// </summary>
        private bool ValidateCurrentPage()
        {
            System.Windows.Controls.UserControl page = this._Pages[this._CurrentPage.Value];

            // UpdateSources runs the binding group's validation rules and pushes values into
            // _CreationInfo. Failed rules also raise validation errors that reach Window_Error.
            if (!this.BindingGroup.UpdateSources())
            {
                this.ShowCommitErrors();
                return false;
            }

            if (this._ErrorMessages.Count != 0)
            {
                this.ShowCommitErrors();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A backward move discards pending edits and error texts without validating. A forward
        /// move, including a move to the same index, requires the current page to validate and is
        /// then committed. The very first call, with _CurrentPage null, does neither.
        /// </summary>
        private bool ShowPage(int pageIndex)
        {
            if (this._CurrentPage != null)
            {
                if (pageIndex < this._CurrentPage.Value)
                {
                    this.BindingGroup.CancelEdit();
                    this._ErrorMessages.Clear();
                }
                else
                {
                    if (!this.ValidateCurrentPage())
                    {
                        return false;
                    }

                    this.BindingGroup.CommitEdit();
                }
            }

            // Only one page is hosted in grdContent at a time. The page instances in _Pages are
            // reused, so field values survive navigation.
            this.grdContent.Children.Clear();

            // Clearing and reassigning DataContext around the page swap makes the newly added
            // page's bindings attach to _CreationInfo.
            this.DataContext = null;
            UserControl page = this._Pages[pageIndex];
            this.grdContent.Children.Add(page);

            this.DataContext = this._CreationInfo;
            // Opens a new edit transaction for the displayed page. The next forward move commits
            // it and the next backward move cancels it.
            this.BindingGroup.BeginEdit();

            return true;
        }

        private void ShowCommitErrors()
        {
#pragma warning disable CA1305 // Specify IFormatProvider
            // Each validation text goes on its own line of the message box.
            string message = string.Join("\n", this._ErrorMessages.ToArray());
#pragma warning restore CA1305 // Specify IFormatProvider
            MessageBox.Show(this, message, Olump.Properties.Resources.AppTitle);
        }

        private void UpdateNavigationButtons(int pageIndex)
        {
            // Hidden rather than Collapsed, so the button keeps its layout space on the first
            // page.
            this.btnBack.Visibility = pageIndex == 0 ? Visibility.Hidden : Visibility.Visible;
            // With two pages: index 0 shows "Weiter" and index 1 shows "Erstellen".
            this.btnNextOrFinish.Content = pageIndex == this._Pages.Count - 1 ? "Erstellen" : "Weiter";
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Going back never validates, because ShowPage cancels edits for a lower index.
            this.ActivatePage(this._CurrentPage.Value - 1);
        }

        /// <summary>
        /// Hintergrundinfo: https://docs.microsoft.com/de-de/dotnet/standard/asynchronous-programming-patterns/interop-with-other-asynchronous-patterns-and-types?redirectedfrom=MSDN
        /// </summary>
        private async void btnNextOrFinish_Click(object sender, RoutedEventArgs e)
        {
            // On the last page the button finishes the wizard; on every other page it moves one
            // page forward.
            if (this._CurrentPage.Value == this._Pages.Count - 1)
            {
                await this.ExecFinish();
            }
            else
            {
                this.ExecNext();
            }
        }

        /// <summary>
        /// Validates and commits the last page, then creates the certificate. Any exception from
        /// CreateItsgCertificate, including the FormatException from CreateApplicationData, is
        /// shown in a task dialog with the short message and the full exception text as expanded
        /// info.
        /// </summary>
        private async Task ExecFinish()
        {
            // Hintergrundinfo: Die ausführlichen Validations sind sinnvoll, wenn man eine Seite vorwärts schaltet
            // (dann wollen wir wissen, ob die aktuelle Seite soweit korrekt ist, dass man weitergehen kann). Wenn
            // erfolgreich abgeschlossen wird, reichen aber die bakannten Validationregeln.
            if (!this.ValidateCurrentPage())
            {
                return;
            }
            this.BindingGroup.CommitEdit();

            try
            {
                await this.CreateItsgCertificate();
            }
            catch (Exception ex)
            {
                TaskDialogInterop.TaskDialog.Show(
                new TaskDialogInterop.TaskDialogOptions
                {
                    AllowDialogCancellation = true,
                    MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error,
                    MainInstruction = "Fehler bei der Zertifikatserstellung",
                    Title = "Zertifikatserstellung",
                    ExpandedInfo = ex.ToString(),
                    Content = ex.Message,
                    CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.Close
                });
            }
        }

        /// <summary>
        /// Returns a folder of the form root\yyyyMMdd\NNNN for the current request. Example: if the
        /// day's 0001 folder already contains a .p10 file, 0002 is tried next. A folder that exists
        /// without any .p10 file is reused.
        /// </summary>
        private string CreateDataPath(string certRequestDataPathRoot)
        {
            DateTime today = this._CreationInfo.RequestTimestamp;
            int requestIndex = 1;

            // Creates the root first; the chosen subfolder is created only after the loop has
            // settled on a free index.
            System.IO.Directory.CreateDirectory(certRequestDataPathRoot);
#pragma warning disable CA1305 // Specify IFormatProvider
            string certRequestDataPath = Path.Combine(certRequestDataPathRoot, today.ToString("yyyyMMdd"), requestIndex.ToString("D4"));
            // The loop stops at the first index whose folder is missing or holds no .p10 request,
            // so earlier requests of the same day are never overwritten.
            while (Directory.Exists(certRequestDataPath) && Directory.GetFiles(certRequestDataPath, "*.p10").Length != 0)
            {
                requestIndex++;
                certRequestDataPath = Path.Combine(certRequestDataPathRoot, today.ToString("yyyyMMdd"), requestIndex.ToString("D4"));
            }
#pragma warning restore CA1305 // Specify IFormatProvider

            string result = certRequestDataPath;
            System.IO.Directory.CreateDirectory(result);
            return result;
        }

        /// <summary>
        /// Sends the DER request as a mail attachment and always reports success. Delivery problems
        /// surface only as exceptions from App.SendMail.
        /// </summary>
        private SendStatus SendCertRequestViaMail(Pkcs10Data p10Data, OSTCAntrag application)
        {
            // The configured address wins; the built-in address is used only when the appSettings
            // key is absent.
            string emailAddress = System.Configuration.ConfigurationManager.AppSettings[ItsgCertRequestEmailAddressKey] ?? "crq@itsg-trust.de";
            // Argument order, as passed: sender's e-mail, recipient address, Betriebsnummer,
            // attachment name and attachment bytes.
            App.SendMail(
                this._CreationInfo.Sender.Email,
                emailAddress,
                this._CreationInfo.Sender.Betriebsnummer,
#pragma warning disable CA1305 // Specify IFormatProvider
                string.Format("{0}.p10", application.Antragsteller.IK_BN.Substring(2)),
#pragma warning restore CA1305 // Specify IFormatProvider
                p10Data.CertRequestDer);

            // Marks the request as mailed for the printed form; SendCertRequestViaHttp sets this
            // back to false.
            this._CreationInfo.SendUsingMail = true;

            return new SendStatus { Success = true };
        }

        /// <summary>
        /// Builds the application record from the wizard data and the sender id. It throws
        /// FormatException when the sender's or the billing address's postal code or city is blank,
        /// which ExecFinish reports to the user.
        /// </summary>
        private OSTCAntrag CreateApplicationData(SenderId senderId)
        {
            if (string.IsNullOrWhiteSpace(this._CreationInfo.Sender.PLZ) || string.IsNullOrWhiteSpace(this._CreationInfo.Sender.Ort))
            {
                throw new FormatException("PLZ und Ort müssen eingegeben sein.");
            }

            // This second check covers the billing fields the user may have edited, while the
            // first check covers the sender's master data.
            if (string.IsNullOrWhiteSpace(this._CreationInfo.PostalCode) || string.IsNullOrWhiteSpace(this._CreationInfo.City))
            {
                throw new FormatException("PLZ und Ort der Rechnungsadresse müssen eingegeben sein.");
            }

            string[] comments = new[] { this._CreationInfo.Comment1 ?? string.Empty, this._CreationInfo.Comment2 ?? string.Empty, this._CreationInfo.Comment3 ?? string.Empty };
            // Null comments become empty strings, the three are joined by newlines, and the outer
            // whitespace is trimmed. Example: "a", null, null gives "a\n\n", which trims to "a".
            string comment = string.Join("\n", comments).Trim(new char[] { ' ', '\t', '\r', '\n' });

            OSTCAntrag application = new OSTCAntrag
            {
                Trustcenter = new OSTCAntragTrustcenter
                {
                    Returncode = string.Empty,
                    Fehlercode = string.Empty,
                    Eingangsnummer = string.Empty,
                },
                Antragsteller = new OSTCAntragAntragsteller
                {
                    IK_BN = senderId.ToString(),
                    Firma = this._CreationInfo.CertCompanyName,
                    Anrede = this._CreationInfo.Title,
                    Nachname = this._CreationInfo.CertName,
                    Strasse = this._CreationInfo.Sender.Strasse,
                    PLZ = this._CreationInfo.Sender.PLZ,
                    Ort = this._CreationInfo.Sender.Ort,
                    Telefon = this._CreationInfo.Sender.Telefon,
                    Telefax = string.IsNullOrWhiteSpace(this._CreationInfo.Sender.Fax) ? null : this._CreationInfo.Sender.Fax,
                    Email = this._CreationInfo.Sender.Email,
                    Kennwort = this._CreationInfo.CustomerPassword,
                },
                Antragsinfo = new OSTCAntragAntragsinfo
                {
                    Ruecksendung = "10",
                    Generierung = "40",
                    Sperrung = "1",

                    Softwarehaus = OSTCClientInfo.Default.Manufacturer,
                    Fachanwendung = OSTCClientInfo.Default.Product,
#pragma warning disable CA1305 // Specify IFormatProvider
                    Datum = this._CreationInfo.RequestTimestamp.ToString("dd.MM.yyyy"),
                    Uhrzeit = this._CreationInfo.RequestTimestamp.ToString("HH:mm:ss"),
#pragma warning restore CA1305 // Specify IFormatProvider
                    Bemerkung = string.IsNullOrWhiteSpace(comment) ? null : comment,
                },
            };

            // && binds tighter than ||, so a billing address exists when any billing field is
            // non-empty and differs, ignoring case, from its counterpart. Company is compared with
            // CertCompanyName, the other fields with the sender's master data. Example: Street
            // "Hauptstr. 1" against sender "hauptstr. 1" counts as equal.
            bool haveRechnungsadresse = !string.IsNullOrEmpty(this._CreationInfo.Company) && !string.Equals(this._CreationInfo.Company, this._CreationInfo.CertCompanyName, StringComparison.CurrentCultureIgnoreCase)
                || !string.IsNullOrEmpty(this._CreationInfo.Street) && !string.Equals(this._CreationInfo.Street, this._CreationInfo.Sender.Strasse, StringComparison.CurrentCultureIgnoreCase)
                || !string.IsNullOrEmpty(this._CreationInfo.City) && !string.Equals(this._CreationInfo.City, this._CreationInfo.Sender.Ort, StringComparison.CurrentCultureIgnoreCase)
                || !string.IsNullOrEmpty(this._CreationInfo.PostalCode) && !string.Equals(this._CreationInfo.PostalCode, this._CreationInfo.Sender.PLZ, StringComparison.CurrentCultureIgnoreCase);

            if (haveRechnungsadresse)
            {
                application.Rechnungsadresse = new OSTCAntragRechnungsadresse
                {
                    Re_Firma = this._CreationInfo.Company ?? this._CreationInfo.CertCompanyName,
                    Re_Anrede = this._CreationInfo.Title,
                    Re_Strasse = this._CreationInfo.Street,
                    Re_PLZ = this._CreationInfo.PostalCode,
                    Re_Ort = this._CreationInfo.City,
                };
            }
            else
            {
                // An empty billing-address object is still attached when no differing billing data
                // exists.
                application.Rechnungsadresse = new OSTCAntragRechnungsadresse();
            }

            return application;
        }

        /// <summary>
        /// Sends the application to the production endpoint through the configured proxy. The
        /// follow-up decision is passed as the negated third argument. On return, IsFollowUp is set
        /// only when the result's ReturnCode equals 11, and the service's order id is returned.
        /// </summary>
        async private Task<SendStatus> SendCertRequestViaHttp(Pkcs10Data p10Data, OSTCAntrag application, IOSTCCertificateStore certStore)
        {
            // Reloads the active entry at send time. The IsFollowUp check may also rewrite that
            // entry's chain in the database.
            bool isFollowUp = IsFollowUp(LoadActiveCertEntry(this._CreationInfo.Sender.Betriebsnummer));

            Uri baseUri = Network.Base.Production;
            OSTCClient client = new OSTCClient(certStore, baseUri, Eve.Credentials.OstcV1)
            {
                Proxy = Quanedex.Common.DInetConnection.CreateProxy(),
            };
            OSTCApplicationResult applicationResult = await client.SendApplication(application, p10Data, !isFollowUp);
            applicationResult.Validate();

            this._CreationInfo.SendUsingMail = false;
            return new SendStatus { Success = true, IsFollowUp = applicationResult.ReturnCode == 11, OrderId = applicationResult.OrderId };
        }

        /// <summary>
        /// Builds a CertCreationInfo only to reach the sender's Betriebsnummer, then delegates to
        /// the entry-based overload.
        /// </summary>
        internal static bool IsFollowUp(AbsenderOnlineversand absender)
        {
            CertCreationInfo creationInfo = new CertCreationInfo(absender);
            return IsFollowUp(LoadActiveCertEntry(creationInfo.Sender.Betriebsnummer));
        }

        /// <summary>
        /// A request counts as a follow-up only when a valid P12 entry exists and FixupCertChain
        /// confirms it. With no entry the result is false and the database is not touched.
        /// </summary>
        internal static bool IsFollowUp(EveCertStore activeCertEntry)
        {
            bool isFollowUp = activeCertEntry != null;
            if (isFollowUp)
            {
                if (!FixupCertChain(activeCertEntry))
                    isFollowUp = false;
            }

            return isFollowUp;
        }

        /// <summary>
        /// Returns whether the stored certificate can back a follow-up request. When no chain is
        /// stored yet, it first derives one and persists the result. The stored P12 must contain a
        /// certificate whose subject contains "OU=BN"; otherwise First throws.
        /// </summary>
        private static bool FixupCertChain(EveCertStore activeCertEntry)
        {
            X509Certificate2Collection existingCertPack = new X509Certificate2Collection();
            // The blob is imported as Exportable so that the certificate can be re-exported below
            // without the separate chain certificates.
            existingCertPack.Import(activeCertEntry.CertStoreBlob, CertStoreDatabase.ToString(CertStoreDatabase.DecryptPassword(activeCertEntry.CertStorePwd)), X509KeyStorageFlags.Exportable);

            X509Certificate2 cert = existingCertPack.Cast<X509Certificate2>().Where(x => x.Subject.Contains("OU=BN")).First();
            // With a chain already stored, nothing is rewritten, and the answer depends only on
            // whether the private key is present.
            if (activeCertEntry.CertStoreChain != null && activeCertEntry.CertStoreChain.Length != 0)
            {
                // Der bestehende Zertifikats-Eintrag hat eine gültige Kette.
                return cert.HasPrivateKey;
            }

            // Der bestehende Zertifikats-Eintrag hat eine Zertifikate, muss aber vom Typ "Folgeantrag" sein.
            bool returnValue;
            X509Certificate2Collection chain = new X509Certificate2Collection();
            // More than one certificate means the chain certificates were packed into the blob.
            // They move into the chain, and the blob is reduced to the certificate with "OU=BN".
            if (existingCertPack.Count > 1)
            {
                // Es sind bereits alle Chain-Zertifikate im Eintrag enthalten. Wir verpacken neu...
                X509Certificate2[] chainEntries = existingCertPack.Cast<X509Certificate2>().Where(x => !x.Subject.Contains("OU=BN")).ToArray();
                chain.AddRange(chainEntries);

                returnValue = cert.HasPrivateKey;
                if (!cert.HasPrivateKey)
                {
                    _logger.Warn("Das Zertifikat enthält keinen PrivateKey: Es muss ein Erstantrag erstellt werden!");
                }

                // The re-exported PFX is protected with the same stored password, so later imports
                // with the decrypted password keep working.
                activeCertEntry.CertStoreBlob = cert.Export(X509ContentType.Pfx, CertStoreDatabase.DecryptPassword(activeCertEntry.CertStorePwd));
            }
            else
            {
                // Wir haben ein valides Zertifikat, aber ohne Root-Zertifikate
                for (int attempt = 0; attempt != 2; ++attempt)
                {
                    byte[] blob;
                    using (Stream certStream = App.GetResourceStream("InternalData.ItsgCertChains.cert-store-" + attempt + ".bin"))
                    {
                        MemoryStream mem = new MemoryStream();
                        certStream.CopyTo(mem);
                        blob = mem.ToArray();
                    }

                    X509Certificate2Collection certPack = new X509Certificate2Collection();
                    // The embedded stores are imported with an empty password.
                    certPack.Import(blob, String.Empty, X509KeyStorageFlags.Exportable);
                    X509Chain certChain = new X509Chain(false);
                    certChain.ChainPolicy.ExtraStore.AddRange(certPack);
                    certChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    // AllFlags together with NoCheck lets Build report success despite errors such
                    // as an untrusted root or expired validity. Only whether the embedded
                    // certificates form a chain matters here.
                    certChain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;

                    if (certChain.Build(cert))
                    {
                        foreach (X509ChainElement el in certChain.ChainElements)
                        {
                            // The end certificate itself is skipped, so the chain holds only its
                            // issuers.
                            if (el.Certificate.Subject != cert.Subject)
                            {
                                chain.Add(el.Certificate);
                            }
                        }
                        if (chain.Count != 0)
                            break;
                    }
                }

                // Without embedded chain certificates, only a successful build decides the result;
                // the private-key presence is not checked on this path.
                returnValue = chain.Count != 0;
            }

            // An empty chain always yields false, whichever branch ran.
            if (chain.Count == 0)
            {
                _logger.Warn("Das ITSG-Zertifikat passt zu keinem der bekannten ITSG-Root-Zertifikate.");
                returnValue = false;
            }

            // Any path that reaches this line stores the chain, even an empty one, and updates the
            // entry. Later calls then take the early return only when a non-empty chain was
            // stored.
            activeCertEntry.CertStoreChain = chain.Export(X509ContentType.SerializedStore);

            using (DbAction action = new DbAction())
            {
                action.Session.Update(activeCertEntry);
                action.Transaction.Commit();
            }

            return returnValue;
        }

        /// <summary>
        /// With forceSendAsMail the request goes straight to mail. Otherwise HTTP is tried first. A
        /// request the service rejects ends unsent with a message, and any other failure offers
        /// mail as a fallback.
        /// </summary>
        async private Task<SendStatus> SendCertRequest(Pkcs10Data p10Data, OSTCAntrag application, IOSTCCertificateStore certStore, bool forceSendAsMail)
        {
            SendStatus sendStatus;
            if (!forceSendAsMail)
            {
                try
                {
                    sendStatus = await this.SendCertRequestViaHttp(p10Data, application, certStore);
                }
                catch (OSTCApplicationRequestException ex)
                {
                    _logger.Error(ex.Message, ex);
                    MessageBox.Show(string.Format("Der Antrag ist fehlerhaft und wurde aus folgendem Grund abgelehnt:\n{0}", ex.Message), Olump.Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    // A default SendStatus has Success false, so CreateItsgCertificate stops
                    // without saving or printing.
                    sendStatus = new SendStatus();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message, ex);
                    MessageBoxResult mboxRes;

                    string message = string.Format("Der Versand des Zertifikat-Antrags über HTTP hat aus folgendem Grund nicht funktioniert:"
                        + "\n{0}\n\nWollen Sie den Zertifikat-Antrag per Mail versenden?", ex.Message);
                    mboxRes = MessageBox.Show(message, Olump.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Error);
                    // Only an explicit Yes switches to mail; No leaves the request unsent.
                    if (mboxRes == MessageBoxResult.Yes)
                    {
                        sendStatus = this.SendCertRequestViaMail(p10Data, application);
                    }
                    else
                    {
                        sendStatus = new SendStatus();
                    }
                }
            }
            else
            {
                sendStatus = this.SendCertRequestViaMail(p10Data, application);
            }

            return sendStatus;
        }

        /// <summary>
        /// Registers _CreationInfo and the client info as report data and loads the layout file
        /// when it exists. In designer mode it opens the designer and returns without printing or
        /// closing. Otherwise it prints with retries, writes a PDF copy, and closes the dialog only
        /// if the last print attempt succeeded.
        /// </summary>
        private void PrintCertReport(bool reportExists, string reportFileName, bool showDesigner, string certRequestDataPathRoot, string certRequestDataPath)
        {
            // Print Antrag
            using (FastReport.Report report = new FastReport.Report())
            {
                report.RegisterData(new List<CertCreationInfo> { this._CreationInfo }, "CreateCertData");
                report.RegisterData(new List<OSTCClientInfo> { OSTCClientInfo.Default }, "OstcClientInfo");

                if (reportExists)
                {
                    report.Load(reportFileName);
                }

                // The designer temporarily gets all preview buttons; the finally block restores
                // the reduced set even if Design throws.
                if (showDesigner)
                {
                    FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.All;
                    try
                    {
                        report.Design();
                        return;
                    }
                    finally
                    {
                        App.ReducePreviewButtons();
                    }
                }

                bool retry;
                bool issueInPrevious;
                // Repeats printing while the user answers Yes after an error. Both flags are reset
                // on each pass, so issueInPrevious reflects only the last attempt.
                do
                {
                    retry = false;
                    issueInPrevious = false;
                    try
                    {
                        // PrintReport throws when the user cancels the print dialog, so a cancel
                        // also leads to the retry question.
                        this.PrintReport(report);
                    }
                    catch (Exception ex)
                    {
                        issueInPrevious = true;
                        string message = string.Format("Beim Drucken des Zertifizierungsantrags ist folgender Fehler aufgetreten:\n\n{0}\n\nDruck wiederholen?", ex.Message);
                        MessageBoxResult mboxRes = MessageBox.Show(this, message, Olump.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                        if (mboxRes == MessageBoxResult.Yes)
                        {
                            retry = true;
                        }
                    }
                }
                while (retry);

                // The PDF is written into the request's own folder first and then copied to the
                // root under the Betriebsnummer name, replacing the previous root copy.
                string pdfFile = Path.Combine(certRequestDataPathRoot, string.Format("{0}.pdf", this._CreationInfo.Sender.Betriebsnummer));

                string tempPdfFile = Path.Combine(certRequestDataPath, string.Format("{0}.pdf", this._CreationInfo.Sender.Betriebsnummer));
                FastReport.Export.Pdf.PDFExport pdfExport = new FastReport.Export.Pdf.PDFExport
                {
                    OpenAfterExport = false,
                    Title = string.Format("Zertifizierungsantrag für {0}", this._CreationInfo.Sender.Betriebsnummer),

                    AllowCopy = true,
                    AllowModify = false,
                    AllowPrint = true,

                    Compressed = true,
                };

                if (File.Exists(tempPdfFile))
                {
                    File.Delete(tempPdfFile);
                }
                report.Export(pdfExport, tempPdfFile);

                if (File.Exists(pdfFile))
                {
                    File.Delete(pdfFile);
                }
                File.Copy(tempPdfFile, pdfFile, true);

#pragma warning disable CA1305 // Specify IFormatProvider
                string message2 = string.Format("Eine Sicherheitskopie des Zertifizierungsantrags wurde als PDF-Dokument in der folgenden Datei gespeichert:\n\n{0}", pdfFile);
#pragma warning restore CA1305 // Specify IFormatProvider
                MessageBox.Show(this, message2, Olump.Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                // After a failed final print attempt the window stays open, and Window_Closing
                // will ask before it closes.
                if (!issueInPrevious)
                {
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Returns the first entry for this Betriebsnummer with type P12 and status Valid, or null
        /// when none exists. The query has no ordering, so with several matches the database
        /// decides which one is first.
        /// </summary>
        private static EveCertStore LoadActiveCertEntry(string bn)
        {
            using (DbAction action = new DbAction())
            {
                // Zeitraum nicht prüfen, da der Schlüssel weiterhin genutzt wird
                var results = action.Session.QueryOver<EveCertStore>()
                    .Where(x => x.CertStoreBn == bn)
                    .Where(x => x.CertStoreType == CertStoreDatabase.ToString(CertStoreEntryType.P12))
                    .Where(x => x.Status == EveCertStoreStatus.Valid)
                    .List();
                return results.FirstOrDefault();
            }
        }

        /// <summary>
        /// Drives one creation run: it chooses the mode from the modifier keys, asks for
        /// confirmation, prepares the request folder, then either creates, sends and saves a new
        /// request or reads an existing key from disk. It ends by printing the form or closing the
        /// dialog.
        /// </summary>
        async private Task CreateItsgCertificate()
        {
            App.StartAction();

            string reportFileName = Path.Combine(new[] { Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Data", "Reports", "SV", "CertRequest.frx" });

            bool reportExists = File.Exists(reportFileName);
            // Truth table: Shift alone opens the designer, Ctrl alone forces mail, and Ctrl+Shift
            // loads the key from disk. A missing report file also forces designer mode, whatever
            // keys are held.
            bool showDesigner = this._ShiftPressed && !this._CtrlPressed || !reportExists;
            bool forceSendAsMail = this._CtrlPressed && !this._ShiftPressed;
            bool useKeyFromDisk = this._CtrlPressed && this._ShiftPressed;

            // Reset here, so a key released while a dialog had focus cannot leak into the next
            // click.
            this._ShiftPressed = false;
            this._CtrlPressed = false;

            // Loading a key from disk skips the confirmation prompt.
            if ((!useKeyFromDisk && MessageBox.Show(this, "ITSG-Zertifikat jetzt erstellen?", Olump.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes))
            {
                return;
            }

            // Must be set before CreateDataPath and CreateApplicationData, because both derive
            // names and fields from it.
            this._CreationInfo.RequestTimestamp = DateTime.Now;

            string certRequestDataPathRoot = Path.Combine(Quanedex.Common.DConfiguration.SysConfigDirUser, "Requests", "ITSG");
            string certRequestDataPath = this.CreateDataPath(certRequestDataPathRoot);

            OstcCertStore certStore;
            bool reportPrintable;
            Mandant mandant;
            // The short-lived session is used only to load the client record and construct the
            // certificate store for its sender.
            using (var session = Quanedex.Common.DbUtil.DatabaseHelper.SessionFactory.OpenSession())
            {
                mandant = session.Load<Mandant>(Quanedex.Common.DOffice.MandantId);
                certStore = new OstcCertStore(session, mandant.Absender);
            }

            StringBuilder statusMessage = new StringBuilder();

            if (!useKeyFromDisk)
            {
                OSTCAntrag application = this.CreateApplicationData(certStore.SenderId);
                Pkcs10Data p10Data;

                // Create PCKS#10 request
                using (new Utils.WaitCursor())
                {
                    // The request is built with the certificate password. The DER, PEM request and
                    // PEM private key are then written into this run's folder.
                    Pkcs10Creator creator = new Pkcs10Creator(application, this._CreationInfo.CertPassword);
                    p10Data = creator.CreateRequest();

                    // Write request data
                    string p10ExportFile = string.Format("{0}.p10", this._CreationInfo.Sender.Betriebsnummer);
                    File.WriteAllBytes(Path.Combine(certRequestDataPath, p10ExportFile), p10Data.CertRequestDer);

                    string csrExportFile = string.Format("{0}.csr", this._CreationInfo.Sender.Betriebsnummer);
                    File.WriteAllText(Path.Combine(certRequestDataPath, csrExportFile), p10Data.CertRequestPem);

                    string keyExportFile = string.Format("{0}.key", this._CreationInfo.Sender.Betriebsnummer);
                    File.WriteAllText(Path.Combine(certRequestDataPath, keyExportFile), p10Data.PrivateKeyPem);

                    // Calculate hash
                    this._CreationInfo.HashCode = this.ReformatHash(p10Data.PublicKeyHash);

                    // Sicherung in allgemeinem Ordner
                    foreach (string file in Directory.GetFiles(certRequestDataPath, string.Format("{0}.*", this._CreationInfo.Sender.Betriebsnummer)))
                    {
                        string destFile = Path.Combine(certRequestDataPathRoot, Path.GetFileName(file));
                        File.Copy(file, destFile, true);
                    }
                }

                SendStatus sendStatus;
                // In designer mode nothing is sent, and the run is still treated as successful so
                // that the form can be designed.
                if (!showDesigner)
                {
                    try
                    {
                        sendStatus = await this.SendCertRequest(p10Data, application, certStore, forceSendAsMail);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message, ex);
                        sendStatus = new SendStatus();

#pragma warning disable CA1305 // Specify IFormatProvider
                        string message = string.Format("Der Versand der Zertifikats-Anforderung ist mit folgender Meldung fehlgeschlagen:\n\n{0}", ex.Message);
#pragma warning restore CA1305 // Specify IFormatProvider
                        MessageBox.Show(this, message, Olump.Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    // Der Form-Design-Modus soll possible sein, obwohl noch nichts gesendet wurde
                    sendStatus = new SendStatus { Success = true };
                }

                // On success a new P12 entry with status Requested is stored, holding the DER
                // request, the private key bytes, the password and the order id. The order id
                // stays null for mailed requests.
                if (sendStatus.Success)
                {
                    using (DbAction action = new DbAction())
                    {
                        var cert = CertStoreDatabase.SaveRequest(
                            CertStoreDatabase.CreateCert(this._CreationInfo.Sender, CertStoreEntryType.P12, EveCertStoreStatus.Requested),
                            p10Data.CertRequestDer,
                            Encoding.ASCII.GetBytes(p10Data.PrivateKeyPem),
                            CertStoreDatabase.FromString(this._CreationInfo.CertPassword));

                        cert.CertStoreRequestId = sendStatus.OrderId;
                        action.Session.SaveOrUpdate(cert);
                        action.Transaction.Commit();
                    }
                }
                else
                {
                    // Der Antrag wurde nirgends gespeichert: alles durch den Anwender überprüfen lassen!
                    return;
                }

                // A follow-up reported by the HTTP service skips printing, and the dialog closes
                // right away.
                reportPrintable = !sendStatus.IsFollowUp;
                statusMessage.Append("Das Zertifikat wurde erfolgreich erstellt.");
            }
            else
            {
                string pemExportFile = Path.Combine(certRequestDataPathRoot, string.Format("{0}.key", this._CreationInfo.Sender.Betriebsnummer));

                OpenFileDialog dlg = new OpenFileDialog
                {
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Title = "Auswahl der KEY-Datei für die Zertifikatsanforderung",
                    InitialDirectory = certRequestDataPathRoot,
                    FileName = Path.GetFileName(pemExportFile),
                    Filter = "Private Key-Datei (*.key)|*.key|Alle Dateien (*.*)|*.*",
                };

                if (dlg.ShowDialog(this) != true)
                {
                    return;
                }

                // Reads the chosen file and extracts RSA parameters with the certificate password.
                // Single requires exactly one key in the file.
                byte[] pfxDer = File.ReadAllBytes(dlg.FileName);
                SecureString securePass = new SecureString();
                foreach (char c in this._CreationInfo.CertPassword)
                {
                    securePass.AppendChar(c);
                }

                RSAParameters[] rsaParams = PfxData.CreateRsaParams(pfxDer, securePass);
                byte[] publicKeyHash = OSTCUtils.CalculatePublicKeyHash(rsaParams.Single());
                // Each hash byte becomes two lowercase hex digits before spacing. Example: bytes
                // 0x0A,0xFF give "0aff", then "0a  ff".
                this._CreationInfo.HashCode = this.ReformatHash(string.Join(string.Empty, publicKeyHash.Select(x => x.ToString("x2"))));

                statusMessage.Append("Der private Schlüssel für das Zertifikat wurde erfolgreich eingelesen.");
                reportPrintable = true;
            }

            // The printing notice is appended after a blank line only when the form will actually
            // be printed.
            if (reportPrintable)
            {
                statusMessage.AppendLine();
                statusMessage.AppendLine();
                statusMessage.Append("Der Zertifizierungsantrag wird jetzt gedruckt.");
            }

            MessageBox.Show(this, statusMessage.ToString(), Olump.Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);

            if (reportPrintable)
            {
                this.PrintCertReport(reportExists, reportFileName, showDesigner, certRequestDataPathRoot, certRequestDataPath);
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }


        /// <summary>
        /// Result of a send attempt. A default instance, with Success false, marks the request as
        /// not sent.
        /// </summary>
        private class SendStatus
        {
            public bool Success { get; set; }
            public bool IsFollowUp { get; set; }
            public string OrderId { get; set; }
        }

        /// <summary>
        /// Lookup from numeric codes to short German error texts, each preceded by the advice that
        /// belongs to it.
        /// </summary>
        private static readonly Dictionary<int, string> OstcErrorMessages = new Dictionary<int, string>
        {
            // Bitte Antrag korrigieren und erneut senden.
            { 90, "Antrag fehlerhaft oder defekt" },
            // Ordnen Sie den Vorgang "Folgeantrag" der alten Antragsnummer zu. Der Vorgang wird dann abgebrochen.
            { 91, "Doppelter Antrag" },
            // Bei Fragen wenden Sie sich bitte schriftlich an die ITSG.
            { 92, "Antrag in Sperrliste für Annahmestellen" },
            // Bei Fragen wenden Sie sich bitte schriftlich an die ITSG.
            { 93, "Antrag in Sperrliste für gesperrte Kunden" },
            // Bei Fragen wenden Sie sich bitte schriftlich an die ITSG.
            { 94, "Antrag in Sperrliste für Dakota-Lizenzen" },
            // Bitte wenden Sie sich direkt an die ITSG.
            { 95, "Fehlerhafte Daten" },

            { 99, "System nicht verfügbar" },
        };

        /// <summary>
        /// Keeps _ErrorMessages in step with the validation errors raised in the window. Each Added
        /// event appends one text and each Removed event drops one matching text, so duplicate
        /// texts are counted separately.
        /// </summary>
        private void Window_Error(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
#pragma warning disable CA1305 // Specify IFormatProvider
                    this._ErrorMessages.Add(e.Error.ErrorContent.ToString());
#pragma warning restore CA1305 // Specify IFormatProvider
                    break;

                case ValidationErrorEventAction.Removed:
#pragma warning disable CA1305 // Specify IFormatProvider
                    this._ErrorMessages.Remove(e.Error.ErrorContent.ToString());
#pragma warning restore CA1305 // Specify IFormatProvider
                    break;
            }
        }

        /// <summary>
        /// Prepares the report, shows the print dialog and prints. If the dialog is cancelled or
        /// printing is aborted, it throws PrintDialogException so that the caller can offer a
        /// retry. The progress display is switched off again in every case.
        /// </summary>
        private void PrintReport(FastReport.Report report)
        {
            FastReport.Utils.Config.ReportSettings.ShowProgress = true;
            try
            {
                report.Prepare();

                System.Drawing.Printing.PrinterSettings pS;
                bool aborted;
                if (!report.ShowPrintDialog(out pS))
                {
                    aborted = true;
                }
                else
                {
                    report.PrintPrepared(pS);
                    aborted = report.Aborted;
                }

                if (aborted)
                    throw new System.Windows.Controls.PrintDialogException("Ausdruck durch Benutzer abgebrochen");
            }
            finally
            {
                FastReport.Utils.Config.ReportSettings.ShowProgress = false;
            }
        }

        /// <summary>
        /// Inserts two spaces after every two characters. Example: "a1b2c3" becomes "a1  b2  c3".
        /// It expects an even number of characters after trimming; an odd count makes the last
        /// Substring throw.
        /// </summary>
        private string ReformatHash(string hash)
        {
            hash = hash.Trim(new char[] { ' ', '\t', '\r', '\n' });

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i += 2)
            {
#pragma warning disable CA1305 // Specify IFormatProvider
                sb.AppendFormat("{0}  ", hash.Substring(i, 2));
#pragma warning restore CA1305 // Specify IFormatProvider
            }

            // An empty char array makes TrimEnd strip trailing whitespace, which removes the two
            // spaces after the last pair.
            return sb.ToString().TrimEnd(new char[0]);
        }

        private void ExecNext()
        {
            // Forward navigation goes through ShowPage, which validates and commits the current
            // page first.
            this.ActivatePage(this._CurrentPage.Value + 1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing after a successful run, which set DialogResult to true, needs no
            // confirmation. Any other close asks first, and a No keeps the window open.
            if (!this.DialogResult.GetValueOrDefault())
            {
                if (MessageBox.Show(this, "Wirklich abbrechen?", Olump.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Records only left or right Shift and Ctrl presses; other keys leave the flags unchanged.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                this._ShiftPressed = true;
            }

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                this._CtrlPressed = true;
            }
        }

        /// <summary>
        /// Clears the flags again on release, so only keys still held at the finish click take
        /// effect.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                this._ShiftPressed = false;
            }

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                this._CtrlPressed = false;
            }
        }
    }
}
