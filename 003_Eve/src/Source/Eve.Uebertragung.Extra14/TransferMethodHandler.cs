/*
 * Sends eXTra request bytes to a communication server and turns the server's answers into
 * processing results and acknowledgement records. A request goes through Transfer, which either
 * simulates it or calls WebTransfer, and any eXTra error document in the reply becomes an
 * ExtraProtocolException. WebTransfer tries HttpWebRequest first and, on any exception, retries
 * through an external curl process. ProcessQueryResult groups the packages of a query answer by
 * procedure and hands each group to the processor registered in MessageTypeProcessors. The
 * processors, SaveAcknowledgeInfo and SaveRequestInfo all write through the shared NHibernate
 * Session, and the two Save methods can also copy the raw request and response bytes to blob
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Quanedex.Entities;
using Eve.DB;
using Eve.MeldeDaten;
using ExtraStandard;
using ExtraStandard.Extra14;
using NHibernate;
using NHibernate.Linq;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace Eve.Uebertragung.Extra14
{
    using Exception = System.Exception;
    /// <summary>
    /// Subclasses supply the concrete send, query and acknowledge steps, and this base class
    /// supplies the HTTP transport, error mapping and result processing they share.
    /// </summary>
    public abstract class TransferMethodHandler : ITransferMethodHandler
    {
        /// <summary>
        /// Maps each procedure code to the method that handles its response packages.
        /// ProcessQueryResult looks up every package group here, so a procedure with no entry makes
        /// the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<EveMeldeDatenVerfahrensKuerzel, ProcessMessageTypeDelegate> MessageTypeProcessors;
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Signature shared by all package processors: the tenant, the whole query result, and only
        /// the packages of one procedure.
        /// </summary>
        protected delegate IEnumerable<ExtraQueryProcessingResult> ProcessMessageTypeDelegate(
            Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages);

        /// <summary>
        /// Builds the procedure table before anything else, stores the shared application, session
        /// and transfer method, and sets the default timeout.
        /// </summary>
        protected TransferMethodHandler(
            EveMain app, ISession session, EveUebertragungsVerfahren transferMethod)
        {
            // VSA packages import social security numbers and so get their own processor, while
            // the other six listed procedures share ProcessDefault.
            MessageTypeProcessors = new Dictionary<EveMeldeDatenVerfahrensKuerzel, ProcessMessageTypeDelegate>
            {
                { EveMeldeDatenVerfahrensKuerzel.DUA, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.DSMeldung, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.SVMeldung, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.DBMeldung, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.ALMeldung, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.GL4Meldung, ProcessDefault },
                { EveMeldeDatenVerfahrensKuerzel.VSA, ProcessVSA },
            };

            TransferMethod = transferMethod;
            Instance = app;
            Session = session;
            // The 30-second default feeds both transports: 30000 ms for HttpWebRequest and
            // "--connect-timeout 30" for curl.
            Timeout = TimeSpan.FromSeconds(30);
        }

        public abstract void Send(IEnumerable<EveDatenSendung> transmissions);
        public abstract IReadOnlyCollection<EveServerFeedback> QueryProcessingResult(
            IReadOnlyCollection<EveDatenSendung> transmissions);
        public abstract void AcknowledgeProcessingResult(
            IReadOnlyCollection<EveServerFeedback> ackRequests);
        public EveMain Instance { get; private set; }
        public ISession Session { get; }
        /// <summary>
        /// Read at request time, so a change affects only transfers started after it.
        /// </summary>
        public TimeSpan Timeout { get; set; }
        public EveUebertragungsVerfahren TransferMethod { get; }
        public abstract string KommunikationsserverBetriebsnummer { get; }
        public abstract ITransferMethodHandlerCapabilities Capabilities { get; }
        public abstract DataRequestResult Query(
            Mandant mandant, DataRequestType request);
        public abstract DataRequestResult Query(
            Mandant mandant, ListOfDataRequestType requests);
            
        /// <summary>
        /// Passes the call through to TransferUtilities.AddTransfer and supplies this handler's
        /// Session, so callers need not pass it.
        /// </summary>
        protected void AddTransfer(
            ExtraSvMeldung.ExtraSvStep step,
            string requestId, 
            EveDatenSendung transmission, 
            byte[] request, 
            byte[] response,
            bool isSuccess,
            EveUebertragungsArt type,
            bool isTransferStepFinished)
        {
            TransferUtilities.AddTransfer(step, Session, requestId, transmission,
                request, response, isSuccess, type, isTransferStepFinished);
        }

        /// <summary>
        /// Posts the request bytes over HttpWebRequest and returns the whole response body. Any
        /// failure, including a non-success HTTP status that GetResponse reports as WebException,
        /// reaches WebTransfer, which then retries with curl.
        /// </summary>
        private byte[] WebTransferWithWebRequest(
            Uri url, byte[] request, System.Security.Cryptography.X509Certificates.X509Certificate2 clientCertificate, string contentType)
        {
            // The guard object is held for the whole request and disposed when the using block
            // ends, even when an exception is thrown.
            using (new Quanedex.Common.SslCertificateGuard())
            {
                var userAgent
                    = string.Format("QuanedexLohnabzug/{0}", Quanedex.Common.DSystem.Fileversion);

                var httpWReq
                    = (HttpWebRequest)Quanedex.Common.DInetConnection.CreateWebRequest(url);

                // Compressed replies are unpacked here, so callers always get plain bytes.
                httpWReq.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                httpWReq.UserAgent = userAgent;
                // The total timeout is Timeout in milliseconds and the read/write timeout is half
                // of it: with 30 seconds that gives 30000 ms and 15000 ms.
                httpWReq.Timeout = Convert.ToInt32(Timeout.TotalMilliseconds);
                httpWReq.ReadWriteTimeout = httpWReq.Timeout / 2;
                // Sends the current Windows user's credentials, and PreAuthenticate below offers
                // them on the first request rather than waiting for a challenge.
                httpWReq.Credentials = CredentialCache.DefaultCredentials;
                httpWReq.Method = "POST";
                httpWReq.ContentType = contentType;
                httpWReq.PreAuthenticate = true;

                // GetClientCertificate returns null for non-https URLs, so in that case no client
                // certificate is attached.
                if (clientCertificate != null)
                {
                    var certCollection = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();

                    certCollection.Add(clientCertificate);

                    httpWReq.ClientCertificates = certCollection;
                }

                // ContentLength has to be set before GetRequestStream opens the body stream, and
                // it must equal the number of bytes written below.
                httpWReq.ContentLength = request.Length;

                using (var reqStream = httpWReq.GetRequestStream())
                {
                    reqStream.Write(request, 0, request.Length);
                }

                // Buffers the whole response in memory before returning, so the caller receives
                // one complete byte array.
                using (var response = httpWReq.GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        var ms = new MemoryStream();

                        responseStream.CopyTo(ms);

                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Fallback transport that runs curl.exe with arguments built from configuration. The
        /// request, output, certificate and private key all pass through temporary files.
        /// previousException, if set, is the failure of the HttpWebRequest attempt, and its message
        /// chain is added to the error text.
        /// </summary>
        private byte[] WebTransferWithCurl(
            Uri url, byte[] request, System.Security.Cryptography.X509Certificates.X509Certificate2 clientCertificate, string contentType, Exception previousException)
        {
            // All five temp files are created before the try block, so the finally block always
            // has valid paths to delete.
            var reqTmpFile = Path.GetTempFileName();
            var respTmpFile = Path.GetTempFileName();
            var outputTmpFile = Path.GetTempFileName();
            var clientCertTmpFile = Path.GetTempFileName();
            var clientCertPrivKeyTmpFile = Path.GetTempFileName();

            try
            {
                // curl reads the body from this file through "--data-binary @file", which sends
                // the bytes unchanged.
                File.WriteAllBytes(reqTmpFile, request);

                var userAgent
                    = string.Format("QuanedexLohnabzug/{0}", Quanedex.Common.DSystem.Fileversion);

                string curlArgs;

                // --silent hides the progress meter and --show-error still writes errors to
                // stderr, which is redirected and read if curl fails.
                var curlArguments = new List<string>
                {
                    "--silent",
                    "--show-error",
                    "--request POST",
                    string.Format("--user-agent \"{0}\"", userAgent),
                    string.Format("--header \"Content-Type: {0}\"", contentType),
                    string.Format("--data-binary \"@{0}\"", reqTmpFile),
                    string.Format("--output \"{0}\"", Path.GetFileName(outputTmpFile)),
                    string.Format("--connect-timeout {0}", (int)Timeout.TotalSeconds),
                };

                // Configuration can turn off server certificate checks for curl with --insecure.
                if (Quanedex.Common.DConfiguration.OluempSkipCertificateValidation)
                    curlArguments.Add("--insecure");

                // These stay null when no proxy is used. The error text relies on that: it masks
                // the proxy only when proxyArgument is non-null, and GetCurlReturncodeHelp treats
                // a null protocol as "no proxy".
                string proxyProtoDeterminedByConfig = null;
                string proxyArgument = null;
                string maskedProxyArgument = null;

                // A proxy is passed to curl only when it is enabled and its type is something
                // other than AppDefault.
                if (Quanedex.Common.DConfiguration.SysProxyEnabled
                    && Quanedex.Common.DConfiguration.SysProxyType != Quanedex.Common.DSystemProxyType.AppDefault)
                {
                    // A port of 0 means no port suffix is added, while port 8080 appends ":8080"
                    // to the configured address.
                    var proxy
                        = Quanedex.Common.DConfiguration.SysProxyAddress
                        + (Quanedex.Common.DConfiguration.SysProxyPort == 0
                                ? string.Empty
                                : string.Format(":{0}", Quanedex.Common.DConfiguration.SysProxyPort)
                          );

                    // SOCKS4, SOCKS4a and SOCKS5 map to curl's scheme names, and every other proxy
                    // type is sent as "http".
                    switch (Quanedex.Common.DConfiguration.SysProxyType)
                    {
                        case Quanedex.Common.DSystemProxyType.Socks4: proxyProtoDeterminedByConfig = "socks4"; break;
                        case Quanedex.Common.DSystemProxyType.Socks4a: proxyProtoDeterminedByConfig = "socks4a"; break;
                        case Quanedex.Common.DSystemProxyType.Socks5: proxyProtoDeterminedByConfig = "socks5"; break;
                        default: proxyProtoDeterminedByConfig = "http"; break;
                    }

                    // With a user name set, "user:password@" is placed before the host. With no
                    // user name, no credentials are added.
                    var proxyAuth = !string.IsNullOrEmpty(Quanedex.Common.DConfiguration.SysProxyUser)
                        ? string.Format("{0}:{1}@", Quanedex.Common.DConfiguration.SysProxyUser, Quanedex.Common.DConfiguration.SysProxyPwd)
                        : string.Empty;

                    // Same prefix with the password replaced by "***", used only for the command
                    // line shown in error messages.
                    var maskedProxyAuth = !string.IsNullOrEmpty(Quanedex.Common.DConfiguration.SysProxyUser)
                        ? string.Format("{0}:***@", Quanedex.Common.DConfiguration.SysProxyUser)
                        : string.Empty;

                    proxyArgument = string.Format(
                        "--proxy \"{0}://{1}{2}\"", proxyProtoDeterminedByConfig, proxyAuth, proxy).Replace("\"\"", "\"");
                    // Any double quote inside the proxy URL is escaped with a backslash so the
                    // whole URL stays one quoted argument on the command line.
                    proxyArgument = string.Format(
                        "--proxy \"{0}\"",
                        string.Format("{0}://{1}{2}", proxyProtoDeterminedByConfig, proxyAuth, proxy).Replace("\"", "\\\""));
                    // Has the same layout as proxyArgument, so the Replace call in the error path
                    // swaps the real argument for this one word for word.
                    maskedProxyArgument = string.Format(
                        "--proxy \"{0}\"",
                        string.Format("{0}://{1}{2}", proxyProtoDeterminedByConfig, maskedProxyAuth, proxy).Replace("\"", "\\\""));

                    curlArguments.Add(proxyArgument);
                }

                // Both the certificate and its private key are written as DER files because curl
                // is given them by path.
                if (clientCertificate != null)
                {
                    // Export with X509ContentType.Cert writes only the public certificate. The
                    // private key is written separately below.
                    File.WriteAllBytes(clientCertTmpFile, clientCertificate.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert));
                    curlArguments.Add("--cert-type DER");
                    curlArguments.Add(string.Format("--cert \"{0}\"", clientCertTmpFile));

                    // The private key is cast to RSA, so a certificate with a non-RSA key fails
                    // here with InvalidCastException.
                    var key = Org.BouncyCastle.Security.DotNetUtilities.GetRsaKeyPair((System.Security.Cryptography.RSA)clientCertificate.PrivateKey).Private;
                    
                    // BouncyCastle wraps the key in a PrivateKeyInfo structure, and its DER
                    // encoding below is what curl reads with --key-type DER.
                    var privKeyInfo = Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory.CreatePrivateKeyInfo(key);
                    var privKeyAsn1 = privKeyInfo.ToAsn1Object();

                    var privKeyDer = privKeyAsn1.GetDerEncoded();

                    File.WriteAllBytes(clientCertPrivKeyTmpFile, privKeyDer);
                    curlArguments.Add("--key-type DER");
                    curlArguments.Add(string.Format("--key \"{0}\"", clientCertPrivKeyTmpFile));
                }
                
                // The URL comes last and is quoted so curl reads it as one argument.
                curlArguments.Add(string.Format("\"{0}\"", url));

                // --output was given only the file name, so curl must run in the temp directory
                // for its output to land in outputTmpFile.
                var outputTmpDir = Path.GetDirectoryName(outputTmpFile);

                if (outputTmpDir == null)
                    throw new EveException("Die temporäre Ausgabe-Datei enthielt keine Pfad-Angabe.");

                curlArgs = String.Join(" ", curlArguments);

                // The curl.exe path comes from FindPathFor. stderr is redirected so its text can
                // go into the error message, and no window is opened.
                var info = new ProcessStartInfo(Quanedex.Common.DOffice.FindPathFor("curl.exe"), curlArgs)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    WorkingDirectory = outputTmpDir
                };

                using (var process = Process.Start(info))
                {
                    // Process.Start returns null when no new process was started, and that case is
                    // reported separately from a failing exit code.
                    if (process == null)
                        throw new EveException("Der cURL-Prozess konnte nicht gestartet werden.");

                    // Waits without a limit. curl's --connect-timeout bounds only the connection
                    // phase.
                    process.WaitForExit();

                    // Any non-zero exit code becomes a TransferException whose message lists the
                    // status, hints from GetCurlReturncodeHelp, curl's stderr, the command line
                    // with the proxy password masked, and any earlier native error.
                    if (process.ExitCode != 0)
                    {
                        var strBld = new System.Text.StringBuilder(
                            string.Format(
                                "Die Übertragung wurde mit Status {0} beendet.\n\n",
                                process.ExitCode));

                        var curlReturncodeHelp
                            = TransferMethodHandler.GetCurlReturncodeHelp(
                                process.ExitCode, proxyProtoDeterminedByConfig);

                        if (curlReturncodeHelp != null)
                        {
                            strBld.AppendLine(curlReturncodeHelp);
                            strBld.AppendLine("\n");
                        }

                        // stderr is read only after WaitForExit returns, because it was redirected
                        // and is consumed here.
                        strBld.AppendLine(string.Format(
                            "Der cURL-Prozess hat folgende Fehlerdetails ausgegeben:\n{0}\n", process.StandardError.ReadToEnd()));

                        strBld.AppendLine(string.Format(
                            "Es wurde versucht, cURL mit folgender Befehlszeile aufzurufen:\n{0}",
                            proxyArgument != null ? curlArgs.Replace(proxyArgument, maskedProxyArgument) : curlArgs));

                        if (Quanedex.Common.DConfiguration.OluempDebugDontDeleteTempfiles)
                            strBld.AppendLine(
                                "Die temporären Dateien werden zu Debug-Zwecken beibehalten!");

                        if (previousException != null)
                        {
                            strBld.AppendLine(
                                "\n\nEin vorhergehender nativer Übertragungsversuch wurde mit folgendem Fehler beendet:");

                            // Walks the InnerException chain, so each nested cause of the native
                            // attempt adds one line.
                            for (var err = previousException; err != null; err = err.InnerException)
                                strBld.AppendLine(err.Message);
                        }

                        throw new TransferException(strBld.ToString());
                    }
                }

                // Reached only on exit code 0. The reply is whatever curl wrote to outputTmpFile.
                var resp = File.ReadAllBytes(outputTmpFile);
                return resp;
            }
            finally
            {
                // Runs on success and on failure. When the debug setting keeps temp files, the
                // request and key files stay on disk.
                if (!Quanedex.Common.DConfiguration.OluempDebugDontDeleteTempfiles)
                {
                    File.Delete(reqTmpFile);
                    File.Delete(respTmpFile);
                    File.Delete(outputTmpFile);
                    File.Delete(clientCertTmpFile);
                    File.Delete(clientCertPrivKeyTmpFile);
                }
            }

        }

        /// <summary>
        /// Turns a curl exit code into user hints in German. It returns null when no rule matches,
        /// and the caller then leaves the hint block out.
        /// </summary>
        private static string GetCurlReturncodeHelp(int returncode, string usedProxyProtocol)
        {
            var helpTexts = new List<string>();

            // Codes 5, 7 and 56 add proxy advice only when a proxy was used: a SOCKS proxy gets
            // the hint to switch to HTTP, an HTTP proxy the hint to check its settings.
            if (returncode == 5
                || returncode == 7
                || returncode == 56)
            {
                if (usedProxyProtocol != null)
                {
                    if (usedProxyProtocol != "http")
                    {
                        helpTexts.Add("Versuchen Sie die Übertragung erneut, nachdem Sie im Konfigurator den Proxy-Typ auf HTTP umgestellt haben.");
                    }
                    else
                    {
                        helpTexts.Add("Überprüfen Sie Ihre Proxy-Einstellungen.");
                    }
                }
            }

            // Code 7 always adds the connection hint and, without a proxy, also suggests setting
            // one up. With SOCKS5 it therefore yields two hints: switch to HTTP, then check the
            // connection.
            if (returncode == 7)
            {
                helpTexts.Add("Überprüfen Sie Ihre Internetverbindung.");

                if (usedProxyProtocol == null)
                {
                    helpTexts.Add("Benötigen Sie eventuell einen Proxy-Server? Sie können diesen im Konfigurator hinterlegen.");
                }
            }

            // Codes 58 and 60 point to the client certificate and to server certificate checking.
            if (returncode == 58)
            {
                helpTexts.Add("Überprüfen Sie die Gültigkeit ihres ITSG-Zertifikats.");
            }

            if (returncode == 60)
            {
                helpTexts.Add("Setzen Sie eine Ausnahmeregel für das Sicherheitszertifikat oder deaktivieren Sie die SSL-Zertifikatsprüfung im Konfigurator unter \"Netzwerk\". Beachten Sie die Informationen zu \"Fehlerhinweis Fehler beim Senden der Anforderung bei Onlinekommunikation\" auf unserer Website unter FAQ -> Technische Fragen.");
            }

            if (helpTexts.Count == 0)
            {
                return null;
            }
            else
            {
                // Each hint becomes its own line starting with " - " under one heading line.
                return string.Format(
                    "So können Sie das Problem möglicherweise beheben:\n{0}",
                    string.Join("\n", helpTexts.Select(t => string.Format(" - {0}", t))));
            }
        }

        /// <summary>
        /// Loads the sender's certificate from the certificate store, keyed by a sender id built
        /// from the company number.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 GetClientCertificate(
            AbsenderOnlineversand absender, Uri url, bool checkCertStore)
        {
            // Plain http gets no client certificate, so both transports then send without one.
            if (!string.Equals(url.Scheme, "https", StringComparison.OrdinalIgnoreCase))
                return null;

            var storeReader = new Crypt.OstcCertStore(Session, absender);

            var clientCertificate = storeReader.GetCertificate(Quanedex.Common.OSTC.SenderId.FromBnr(absender.Betriebsnummer));

            // Only when asked does it also run EnsureStoredCertificates for the loaded
            // certificate. The curl fallback asks without this step.
            if (checkCertStore)
            {
                storeReader.EnsureStoredCertificates(clientCertificate);
            }

            return clientCertificate;
        }

        /// <summary>
        /// Selects the client certificate and content type, then picks a transport. With
        /// ForceSendUsingCurl set, only curl is used. Otherwise HttpWebRequest is tried first and
        /// curl second.
        /// </summary>
        private byte[] WebTransfer(AbsenderOnlineversand absender, Uri url, byte[] request)
        {
            // The "InstallCertificates" setting defaults to true when it is not configured.
            var installCerts
                = Quanedex.Common.DConfiguration.GetAppBool("Oluemp", "InstallCertificates", true);

            var clientCertificate = GetClientCertificate(
                absender, url, installCerts);

            // The charset in the header is taken from the eXTra default encoding, so the header
            // matches the bytes being sent.
            var contentType
                = string.Format("text/xml; charset={0}", ExtraStandard.ExtraUtilities.DefaultExtraEncoding.WebName);

            // Passing null as previousException means a curl failure here reports no earlier
            // native attempt.
            if (Quanedex.Common.DConfiguration.GetAppBool("Oluemp", "ForceSendUsingCurl"))
            {
                return WebTransferWithCurl(
                    url, request, clientCertificate, contentType, null);
            }
            else
            {
                try
                {
                    return WebTransferWithWebRequest(
                        url, request, clientCertificate, contentType);
                }
                catch (Exception e)
                {
                    // Every exception from the native attempt is logged and then replaced by the
                    // curl attempt. If curl also fails, the native error text appears inside the
                    // TransferException.
                    _logger.Error(e.Message, e);
                    // The certificate is loaded again for the retry, this time without the store
                    // check.
                    clientCertificate = GetClientCertificate(absender, url, false);

                    return WebTransferWithCurl(
                        url, request, clientCertificate, contentType, e);
                }
            }
        }
        
        /// <summary>
        /// Returns the raw response unless it parses as an eXTra error document. That check also
        /// applies to simulated replies.
        /// </summary>
        protected virtual byte[] Transfer(AbsenderOnlineversand absender, Uri url, byte[] request, ITransferSimulation simulation)
        {
            byte[] response;

            // An active simulation answers in place of the network, and no connection is made.
            if (simulation != null && simulation.IsSimulationActive)
                response = simulation.SimulateTransfer(url, request);
            else
                response = WebTransfer(absender, url, request);

            ExtraErrorType errType;

            // When the response is an error document, its flags are turned into ExtraFlag values
            // and thrown as ExtraProtocolException, so callers see only non-error responses.
            if (ExtraStandard.Extra14.ExtraUtilities.TryDeserializeError(response, out errType))
            {
                throw new ExtraProtocolException(
                    errType.GetFlags().Select(x => x.AsExtraFlag()).ToList());
            }
            else
            {
                return response;
            }
        }

        /// <summary>
        /// MessageResponseHandler processes the packages and logs each transfer step through
        /// AddTransfer. Then, for each transmission it names, the matching packages update that
        /// transmission's extra information.
        /// </summary>
        protected IEnumerable<ExtraQueryProcessingResult> ProcessDefault(
            Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            var response = queryResult.Response;
            var decryptionCertificates = queryResult.DecryptionCertificates;
            var requestData = queryResult.RequestInfo.RequestData;
            var responseData = queryResult.ResponseData;
            var queriedTransmissions = queryResult.QueriedTransmissions;
            
            var requestId = response.TransportHeader.RequestDetails.RequestID.Value;
            // The handler gets only the transmissions this query covered and the certificates
            // needed to decrypt them.
            var responseHandler = new MessageResponseHandler(Session, decryptionCertificates, queriedTransmissions);

            // Every transfer the handler reports is logged as a QueryResponse step with this
            // query's request id and raw request/response bytes, marked as received.
            responseHandler.AddTransfer += delegate(object s, MessageResponseHandler.AddTransferEventArgs e)
            {
                AddTransfer(Eve.Uebertragung.ExtraSvMeldung.ExtraSvStep.QueryResponse, requestId,
                    e.Transmission, requestData, responseData, e.IsSuccess,
                    EveUebertragungsArt.Empfangen, e.IsTransferStepFinished);
            };

            var processResult = responseHandler.Process(mandant, packages, TransferMethod);

            // When the handler asks for it, the raw request and response are stored even if
            // general transmission logging is off.
            if (processResult.SaveToBlob)
                SaveRequestInfo(queryResult, true);

            // Groups the response packages by message id, because several packages can belong to
            // one transmission.
            var queryPackages = packages.ToLookup(x => x.GetMessageId(), x => x.Package);

            // ToDictionary throws ArgumentException if two transmissions yield the same message
            // id.
            var dict = processResult.TransmissionsToFiles.ToDictionary(
                x => TransferUtilities.GetExtraMessageId(x.Key),
                x => x.Key
            );
            
            foreach (var kvp in dict)
            {
                var messageId = kvp.Key;
                var transmission = kvp.Value;

                var extraInfo = new ExtraInformationHelper(Session, transmission);
                
                // If no package carries this message id, keyToUse is null, the lookup returns an
                // empty sequence, and the transmission is left unchanged.
                var keyToUse = queryPackages
                    .FirstOrDefault(x => x.Key.Equals(messageId))?.Key;

                var transmitPackages = queryPackages[keyToUse].ToList();
                
                foreach (var subPackage in transmitPackages)
                {
                    // The step's values are filled only when SetStatus returns true for the move
                    // to the "data supplied" step.
                    if (extraInfo.SetStatus(EveExtraInformationStep.DataSupliyingSucceeded, response, subPackage, keyToUse))
                        extraInfo.FillValuesForDataRequest(response, subPackage);
                }
            }
            
            // Returns the results the handler built. The status updates above are not part of
            // them.
            return processResult.QueryProcessingResults;
        }

        /// <summary>
        /// Builds one acknowledgement-ready result per VSA package and imports the social security
        /// numbers each package file contains into the session.
        /// </summary>
        protected IEnumerable<ExtraQueryProcessingResult> ProcessVSA(
            Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            var requestTimestamp = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.TimeStamp;

            var result = new List<ExtraQueryProcessingResult>();
            var requestId = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            var responseId = queryResult.Response.TransportHeader.ResponseDetails.ResponseID.Value;
            // The blob ids follow the same "Query/{requestId}/..." layout that SaveRequestInfo
            // uses: request "R1" gives "Query/R1/request.xml", "Query/R1/query.xml" and
            // "Query/R1/response.xml".
            var requestBlobId = string.Format("{1}/{0}/request.xml", requestId, "Query");
            var queryBlobId = string.Format("{1}/{0}/query.xml", requestId, "Query");
            var responseBlobId = string.Format("{1}/{0}/response.xml", requestId, "Query");

            // Every package of one query shares the same request id, response id and blob ids.
            // Only trackingId and the flags differ.
            foreach (var package in packages)
            {
                // The tracking id is the package's own response id, which distinguishes packages
                // that share the query's response id.
                var trackingId = package.Package.PackageHeader.ResponseDetails.ResponseID.Value;
                // Errors in the package header make the feedback unsuccessful, and GetMessage
                // turns them into its error text.
                var flags = package.Package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();

                result.Add(new ExtraQueryProcessingResult
                {
                    AckRequests = new[] 
                    { 
                        new EveServerFeedback
                        {
                            RequestId = requestId,
                            ResponseId = responseId,
                            Mandant = mandant,
                            RequestBlobId = requestBlobId,
                            ResponseBlobId = responseBlobId,
                            QueryBlobId = queryBlobId,
                            Acknowledgements = new HashSet<EveServerAcknowledgement>(
                                EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                            Timestamp = requestTimestamp,
                            MessageType = EveMeldeDatenVerfahrensKuerzel.VSA,
                            TrackingId = trackingId,
                            IsAckRequired = true,
                            Success = flags.Count == 0,
                            ErrorMessage = TransferUtilities.GetMessage(flags),
                        },
                    },
                    Flags = package.GetFlags().ToList(),
                    ResponseId = responseId,
                });
                
                // The import runs whether or not the package header reported errors. package.File
                // has to be a MessageInfo, or the cast throws.
                var importer = new Eve.MeldeDaten.SvnrImport(
                    mandant, (MessageInfo)package.File, DatenHerkunft.SvNummernVerzeichnis,
                    package.File.Dateiname.Name, package.File.Verfahren, package.DecryptionCertificates);

                // Entities are only added to the session here. Nothing is flushed or committed.
                foreach (var entity in importer.Svnr)
                    Session.Save(entity);
            }

            return result;
        }

        /// <summary>
        /// Handles A1 packages: a package with no errors is processed as a response, a package with
        /// errors is recorded as a file error, and both yield the shipping messages affected.
        /// </summary>
        protected IEnumerable<ExtraQueryProcessingResult> ProcessA1S(
            Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            var a1ResponseHandler = new A1ResponseHandler(Session);

            // Select is deferred, so no package is processed until the result is enumerated, and
            // each new enumeration processes every package again.
            return packages.Select(
                package =>
                {
                    var requestTimestamp = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.TimeStamp;

                    var requestId = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
                    var responseId = queryResult.Response.TransportHeader.ResponseDetails.ResponseID.Value;
                    var requestBlobId = string.Format(
                        "{1}/{0}/request.xml", requestId, "Query");
                    var queryBlobId = string.Format(
                        "{1}/{0}/query.xml", requestId, "Query");
                    var responseBlobId = string.Format(
                        "{1}/{0}/response.xml", requestId, "Query");

                    var trackingId = package.Package.PackageHeader.ResponseDetails.ResponseID.Value;
                    var flags = package.Package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();

                    // The header flags set the first outcome, which the A1 handler may then
                    // replace.
                    var success = flags.Count == 0;
                    var result = TransferUtilities.GetMessage(flags);
                    // Starts as an empty array, so Transfers is never null even if the handler
                    // returns nothing extra.
                    var transfer = new EveDatenSendung[0]; 

                    if (success)
                    {
                        // For a package with no errors, success and the message come from the
                        // handler. A null error list clears the message.
                        var response = a1ResponseHandler.ProcessA1Response(package.File, mandant); 
                        success = response.Erfolg;
                        result = response.Fehlermeldungen != null
                            ? string.Join("\n\n", response.Fehlermeldungen)
                            : null;

                        transfer = response.Versandmeldungen.ToArray();
                    }
                    else
                    {
                        // For a package with errors, the file is identified by container name,
                        // sender id and receiver id, and the header error text is passed on.
                        var response = a1ResponseHandler.ProcessA1FileError(
                            TransferUtilities.GetDataContainerName(package.Package),
                            package.Package.PackageHeader.Sender.SenderID.Value,
                            package.Package.PackageHeader.Receiver.ReceiverID.Value,
                            result, mandant);

                        // The handler's error list replaces the header text only when it is
                        // non-null.
                        if (response.Fehlermeldungen != null)
                            result = string.Join("\n\n", response.Fehlermeldungen);

                        transfer = response.Versandmeldungen.ToArray();
                    }

                    return new ExtraQueryProcessingResult
                    {
                        AckRequests = new[]
                        { 
                            new EveServerFeedback
                            {
                                RequestId = requestId,
                                ResponseId = responseId,
                                Mandant = mandant,
                                RequestBlobId = requestBlobId,
                                ResponseBlobId = responseBlobId,
                                QueryBlobId = queryBlobId,
                                Acknowledgements = new HashSet<EveServerAcknowledgement>(
                                    EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                                Timestamp = requestTimestamp,
                                MessageType = EveMeldeDatenVerfahrensKuerzel.ErweiterungA1,
                                TrackingId = trackingId,
                                IsAckRequired = true,
                                Success = success,
                                ErrorMessage = result,
                            },
                        },
                        Transfers = transfer,
                        ResponseId = responseId ?? trackingId,
                        Flags = package.GetFlags().ToList(),
                    };
                }
            );
        }

        /// <summary>
        /// Processes A1A packages exactly like A1S.
        /// </summary>
        protected IEnumerable<ExtraQueryProcessingResult> ProcessA1A(
            Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            return this.ProcessA1S(mandant, queryResult, packages);
        }

        /// <summary>
        /// Entry point after a query: it groups the answer's packages by procedure and joins the
        /// results of each group's processor in the order the groups first appear.
        /// </summary>
        public IEnumerable<ExtraQueryProcessingResult> ProcessQueryResult(
            Mandant mandant, DataRequestResult queryResult)
        {
            var reqVerfahren = queryResult.Packages.GroupBy(x => x.GetVerfahren());

            var result = new List<ExtraQueryProcessingResult>();

            foreach (var group in reqVerfahren)
            {
                // A procedure missing from MessageTypeProcessors throws here and stops the whole
                // query result, including any groups not yet processed.
                var processFunc = MessageTypeProcessors[group.Key];
                // AddRange enumerates each processor's result at once, so deferred processors also
                // run before this method returns.
                result.AddRange(processFunc(mandant, queryResult, group.ToList()));
            }

            return result;
        }

        /// <summary>
        /// Records one acknowledgement per feedback and updates the log entries of the
        /// transmissions linked to it. The raw exchange can be stored under
        /// "Acknowledge/{requestId}/".
        /// </summary>
        protected virtual void SaveAcknowledgeInfo(IReadOnlyCollection<EveServerFeedback> ackRequests, DataRequestResult requestResult, IReadOnlyCollection<ExtraFlag> errors)
        {
            
            var requestId = requestResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            var requestInfoBlobId = string.Format("{1}/{0}/request.xml", requestId, "Acknowledge");
            var requestBlobId = string.Format("{1}/{0}/query.xml", requestId, "Acknowledge");
            var responseBlobId = string.Format("{1}/{0}/response.xml", requestId, "Acknowledge");

            // Unlike SaveRequestInfo, storage here depends only on the configuration flag.
            if (Quanedex.Common.DConfiguration.OluempLogExtraTransmissions)
            {
                using (var client = new Quanedex.Common.Storage.Blob.BlobClient(Session.SessionFactory))
                {
                    var container = client.GetContainerReference("ExtraTransmissions");

                    container.CreateIfNotExists();

                    container.GetBlobReference(requestInfoBlobId).UploadFromStream(
                        new MemoryStream(requestResult.RequestInfo.RequestData));

                    container.GetBlobReference(requestBlobId).UploadFromStream(
                        new MemoryStream(requestResult.RequestInfo.QueryData));

                    container.GetBlobReference(responseBlobId).UploadFromStream(
                        new MemoryStream(requestResult.ResponseData));
                }
            }

            // The ids are collected first so one query can load the transmissions of every
            // feedback together.
            var feedbackIds = ackRequests
                .Select(x => x.Id)
                .ToList();
            
            // Groups the linked transmissions by feedback id. A feedback with no linked
            // transmission gets an empty sequence below.
            var ackTransmissions = Session.Query<EveDatenSendungErgSv>()
                .Where(x => feedbackIds.Contains(x.Feedback.Id))
                .ToLookup(x => x.Feedback.Id, x => x.DatenSendung);
            
            var responseId = requestResult.Response.TransportHeader.ResponseDetails.ResponseID.Value; 
            
            // Every feedback gets the same outcome: all succeed when errors is empty, and
            // otherwise all carry the same error text.
            foreach (var ackRequest in ackRequests)
            {
                // The acknowledgement is linked to the feedback on both sides: through Feedbacks
                // here and through ackRequest.Acknowledgements below.
                var acknowledge = new EveServerAcknowledgement
                {
                    RequestId = requestId,
                    ResponseId = responseId,
                    RequestBlobId = requestInfoBlobId,
                    ResponseBlobId = responseBlobId,
                    AcknowledgeBlobId = requestBlobId,
                    Feedbacks = new HashSet<EveServerFeedback>(
                        EveServerCommunicationComparer<EveServerFeedback>.Default) { ackRequest },
                    Success = errors.Count == 0,
                    ErrorMessage = TransferUtilities.GetMessage(errors),
                    Timestamp = DateTime.Now
                };

                // Only a successful acknowledgement clears IsAckRequired. After a failure the
                // feedback still needs an acknowledgement.
                if (acknowledge.Success)
                {
                    ackRequest.IsAckRequired = false;
                }

                ackRequest.Acknowledgements.Add(acknowledge);

                foreach (var transmission in ackTransmissions[ackRequest.Id])
                {
                    var extraInfo = new ExtraInformationHelper(Session, transmission);

                    // The request's values are filled every time. The response's values are filled
                    // only if SetStatus accepts the move to ProcessingResultReceived.
                    extraInfo.FillValuesForAcknowledge(requestResult.RequestInfo.Request);

                    if (extraInfo.SetStatus(EveExtraInformationStep.ProcessingResultReceived, requestResult.Response))
                    {
                        extraInfo.FillValuesForAcknowledge(requestResult.Response);
                    }

                    // A transmission without a protocol entry gets a new "Send" entry first, so
                    // the updates below always have an entry to write to.
                    if (transmission.ProtocolEntry == null)
                    {
                        transmission.ProtocolEntry = transmission.CreateProtocolEntry(
                            "Send",
                            transmission.GetSendMessageType(),
                            null, ackRequest.Mandant);

                        transmission.ProtocolEntry.DestinationEmail = "Kom-Server";
                    }

                    // The entry shows a fixed German confirmation on success and otherwise the
                    // acknowledgement's error text. It is marked acknowledged either way, with the
                    // current local time.
                    transmission.ProtocolEntry.Response = acknowledge.Success
                        ? "Die Meldung wurde quittiert."
                        : acknowledge.ErrorMessage;
                    transmission.ProtocolEntry.IsAcknowledged = true;
                    transmission.ProtocolEntry.AcknowledgeTimestamp = DateTime.Now;

                    // SaveOrUpdate is used because the entry may have just been created above.
                    Session.SaveOrUpdate(transmission.ProtocolEntry);
                    Session.Update(transmission);
                }

                // Records are added to the session here. Flushing and committing are left to the
                // caller.
                Session.Save(acknowledge);
                Session.SaveOrUpdate(ackRequest);
            }
        }

        /// <summary>
        /// Copies the raw request, query and response bytes of a query to blob storage under
        /// "Query/{requestId}/". forceSave lets ProcessDefault store them even when transmission
        /// logging is off.
        /// </summary>
        protected virtual void SaveRequestInfo(
            DataRequestResult requestResult, bool forceSave = false)
        {
            var requestId = requestResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            var requestInfoBlobId = string.Format("{1}/{0}/request.xml", requestId, "Query");
            var requestBlobId = string.Format("{1}/{0}/query.xml", requestId, "Query");
            var responseBlobId = string.Format("{1}/{0}/response.xml", requestId, "Query");

            // With neither forceSave nor the logging flag set, nothing is written and the method
            // returns without doing anything.
            if (forceSave || Quanedex.Common.DConfiguration.OluempLogExtraTransmissions)
            {
                using (var client = new Quanedex.Common.Storage.Blob.BlobClient(Session.SessionFactory))
                {
                    var container = client.GetContainerReference("ExtraTransmissions");

                    container.CreateIfNotExists();

                    container.GetBlobReference(requestInfoBlobId).UploadFromStream(
                        new MemoryStream(requestResult.RequestInfo.RequestData));

                    container.GetBlobReference(requestBlobId).UploadFromStream(
                        new MemoryStream(requestResult.RequestInfo.QueryData));

                    container.GetBlobReference(responseBlobId).UploadFromStream(
                        new MemoryStream(requestResult.ResponseData));
                }
            }
        }
    }
}
