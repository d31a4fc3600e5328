/*
 * Downloads and uploads files over HTTP or FTP and records the outcome of each call in a Results
 * value, which callers read through Result and ErrorMsg. Each request uses a proxy built from
 * DConfiguration when one is configured. Relative names are prefixed with the server base. The
 * streaming download resumes partial local files and retries after socket failures and hash
 * mismatches. When no scheme is given, it switches from FTP to HTTP, and it checks the finished
 * file against a SHA-1 value from a companion ".sha" file. An upload with a progress reporter runs
 * asynchronously, while the calling thread pumps the WPF dispatcher until the completion handler
 * sets a flag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using System.Net.Sockets;
using System.Security;
using Quanedex.Common;

namespace QUANEDEX.Common
{
    public class DInetConnection
    {
        private const string HTTP = "http://";
        private const string FTP = "ftp://";

        /// <summary>
        /// Every public operation overwrites result, and so does each evaluation of Connected.
        /// Result and ErrorMsg therefore describe only the most recent call.
        /// </summary>
        public enum Results { OK, ConnectionError, ServerError, LoginError, InvalidFilename, FileNotFound, FileSecurityError, FileAccessError, HashIncorrect, OtherError };
        private string server = "";
        private Results result;
        /// <summary>
        /// Kept for the asynchronous upload callback and assigned only by PutFile just before the
        /// upload starts.
        /// </summary>
        private ITransferProgress progress = null;
        private string errormsg;
        private string pwd;
        private string user;
        /// <summary>
        /// Set by UploadFileCompleted and polled by PutFile, so it must be reset before each
        /// asynchronous upload starts.
        /// </summary>
        private bool completed = false;
        private long bytesTransferred;

        public DInetConnection()
        {
        }
        public DInetConnection(string server)
        {
            // A null or empty server leaves relative names unchanged. Otherwise a slash is
            // appended, so server "host/dir" with file "a.txt" yields "host/dir/a.txt".
            this.server = (server ?? "") == "" ? "" : server + '/';
        }
        public DInetConnection(string server, string user, string pwd)
        {
            this.server = (server ?? "") == "" ? "" : server + '/';
            this.user = user;
            this.pwd = pwd;
        }

        public string Server
        {
            get { return server; }
            set { server = (value ?? "") == "" ? "" : value + '/'; }
        }
        public string User
        {
            get { return user; }
            set { user = value; }
        }
        public string Pwd
        {
            get { return pwd; }
            set { pwd = value; }
        }
        public Results Result
        {
            get { return result; }
        }
        public string ErrorMsg
        {
            get
            {
                // OK and any unlisted value yield an empty string. OtherError appends the
                // exception message stored by the last failed transfer.
                switch (result)
                {
                    case Results.ConnectionError:
                        return "Es konnte keine Verbindung zum Internet hergestellt werden.";
                    case Results.ServerError:
                        return "Es konnte keine Verbindung zum Server hergestellt werden.";
                    case Results.LoginError:
                        return "Die Anmeldung am Server ist fehlgeschlagen. Bitte überprüfen Sie Ihre Login-Angaben.";
                    case Results.InvalidFilename:
                        return "Einer der angegebenen Dateinamen ist ungültig.";
                    case Results.FileNotFound:
                        return "Die angegebene Datei wurde nicht gefunden.";
                    case Results.FileSecurityError:
                        return "Beim Dateizugriff ist ein Fehler aufgetreten. Entweder verfügen Sie über unzureichende Berechtigungen oder die Datei ist schreibgeschützt.";
                    case Results.FileAccessError:
                        return "Beim Dateizugriff ist ein Fehler aufgetreten. Evtl. ist der Datenträger voll, fehlerhaft oder die Datei wird bereits von einem anderen Programm verwendet.";
                    case Results.HashIncorrect:
                        return "Während des Datentransfers ist ein Fehler aufgetreten. Bitte prüfen Sie Ihre Internetverbindung und Ihre Sicherheitseinstellungen.";
                    case Results.OtherError:
                        return "Während des Datentransfers ist folgender Fehler aufgetreten:\n\n" + errormsg;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Prüft, ob Verbindung zum Internet besteht
        /// </summary>
        public bool Connected
        {
            // Only a SocketException at the root of the failure counts as offline. Any other
            // error, such as an HTTP error status from the probed host, still proves the network
            // was reached and returns true.
            get
            {
                WebRequest req = WebRequest.Create(HTTP + "www.google.de");
                req.Proxy = Proxy;
                // SysConnectionTimeout is read as seconds and converted to milliseconds here,
                // while the download requests use half of it.
                req.Timeout = DConfiguration.SysConnectionTimeout * 1000;
                try
                {
                    req.GetResponse();
                    result = Results.OK;
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex.GetBaseException() is SocketException)
                    {
                        result = Results.ConnectionError;
                        return false;
                    }
                    else
                    {
                        result = Results.OK;
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Netzwerkpacket zum Server senden
        /// </summary>
        public void Ping()
        {
            // Without a configured proxy an ICMP echo is sent; with one, an HTTP request through
            // the proxy is made instead. Every failure is swallowed and result is left untouched.
            if (Proxy == null)
            {
                try
                {
                    new System.Net.NetworkInformation.Ping().Send("www.google.de", 5000);
                }
                catch
                {
                }
            }
            else
            {
                WebRequest req = WebRequest.Create(HTTP + "www.google.de");
                req.Proxy = Proxy;
                req.Timeout = 5000;
                try
                {
                    req.GetResponse();
                }
                catch
                {
                }
            }
        }

        public byte[] GetFile(string srcfile)
        {
            WebClient client = new WebClient();
            client.Proxy = Proxy;
            try
            {
                if (!srcfile.StartsWith(HTTP) && !srcfile.StartsWith(FTP))
                {
                    srcfile = server + srcfile;
                }
                result = Results.OK;
                return client.DownloadData(srcfile);
            }
            catch
            {
                result = Results.ConnectionError;
                return null;
            }
        }

        /// <summary>
        /// Datei aus dem Internet herunterladen
        /// </summary>
        public bool GetFile(string srcfile, string dstfile, ITransferProgress progress)
        {
            WebRequest req;
            WebResponse resp;
            WebProxy proxy = Proxy;
            Stream ins = null;
            FileStream outs = null;
            string protocol = null;
            // When the request already has a scheme, protocol stays null, and concatenating null
            // yields just request.
            string request = server + srcfile;
            int i = 1;

            bool defaultprotocol = request.StartsWith(HTTP) || request.StartsWith(FTP);

            do    // 2× Protokoll wechseln, falls erfoderlich
            {
                if (!defaultprotocol)
                {
                    protocol = (i == 1) ? FTP : HTTP;
                }

                int tries = 1;
                bool retry;

                do
                {
                    retry = false;
                    try
                    {
                        req = WebRequest.Create(protocol + request);
                        if (user != null)
                        {
                            req.Credentials = new NetworkCredential(user, pwd);
                        }
                        req.Proxy = proxy;
                        // Half the configured seconds, in milliseconds: a setting of 30 gives
                        // 15000 ms.
                        req.Timeout = DConfiguration.SysConnectionTimeout * 500;
                        resp = req.GetResponse();
                        // ContentLength is -1 when the server sends no length. Any existing local
                        // file then satisfies transferred > total and is downloaded again from
                        // scratch.
                        long total = resp.ContentLength;

                        int transferred = 0;
                        // The local length selects the mode. For example, with total 1000 and
                        // local 400, the download resumes at byte 400 and appends. With local 0 or
                        // larger than total, the file is recreated. With local equal to total,
                        // true is returned at once without a hash check.
                        if (File.Exists(dstfile))
                        {
                            transferred = (int)(new FileInfo(dstfile)).Length;
                        }
                        if (transferred == 0 || transferred > total)
                        {   // Datei komplett neu laden
                            outs = new FileStream(dstfile, FileMode.Create, FileAccess.Write);
                        }
                        else if (transferred > 0 && transferred < total)
                        {   // Datei wurde nur teilweise geladen und wird ab fehlender Stelle fortgesetzt
                            // A second request is needed because the first was sent without an
                            // offset. HTTP gets a Range header starting at the local length, and
                            // FTP gets a content offset.
                            req = WebRequest.Create(protocol + request);
                            if (user != null)
                            {
                                req.Credentials = new NetworkCredential(user, pwd);
                            }
                            req.Proxy = proxy;
                            req.Timeout = DConfiguration.SysConnectionTimeout * 500;
                            if ((protocol + request).StartsWith(HTTP))
                            {
                                ((HttpWebRequest)req).AddRange(transferred);
                            }
                            else
                            {
                                ((FtpWebRequest)req).ContentOffset = transferred;
                            }
                            resp = req.GetResponse();
                            outs = new FileStream(dstfile, FileMode.Append, FileAccess.Write);
                        }
                        else
                        {   // Bereits vollständig
                            result = Results.OK;
                            return true;
                        }
                        ins = resp.GetResponseStream();
                        if (progress == null)
                        {
                            DFile.CopyStream(ins, outs);
                        }
                        else
                        {
                            progress.Init(total);
                            byte[] buffer = new byte[65536];
                            // Because lastTime starts at 0 while TickCount is normally large, the
                            // first chunk usually triggers an update. After that, updates come at
                            // most once per second.
                            int lastTime = 0, thisTime, readtime, bytesSinceLast = 0;
                            while ((readtime = ins.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                thisTime = Environment.TickCount;
                                outs.Write(buffer, 0, readtime);
                                bytesSinceLast += readtime;
                                if (thisTime >= lastTime + 1000)
                                {   // jede Sekunde updaten, sonst wird Ladevorgang je nach Client extrem verlangsamt
                                    transferred += bytesSinceLast;
                                    // The rate is in KB/s using integer steps: 2,048,000 bytes
                                    // over 1000 ms gives 2048 × 1000 / 1024 = 2000. Because
                                    // transferred starts at the resumed offset, the reported
                                    // progress is the absolute position in the file.
                                    progress.SetProgress(transferred, bytesSinceLast / (thisTime - lastTime) * 1000 / 1024);
                                    bytesSinceLast = 0;
                                    lastTime = thisTime;
                                }
                            }
                        }
                        // Both streams are closed before hashing, because the destination file is
                        // reopened for reading below.
                        ins.Close();
                        outs.Close();
                        try
                        {
                            // The hash URL is the same address with its extension replaced by
                            // ".sha", and its first 20 bytes are compared with the SHA-1 of the
                            // whole local file. Any failure fetching it, such as a missing .sha
                            // file, counts as success, so verification is optional.
                            req = WebRequest.Create(Path.ChangeExtension(protocol + request, ".sha"));
                            req.Proxy = proxy;
                            req.Timeout = DConfiguration.SysConnectionTimeout * 1000;
                            resp = req.GetResponse();
                            ins = resp.GetResponseStream();
                            byte[] dathash = new byte[20];
                            ins.Read(dathash, 0, 20);
                            outs = new FileStream(dstfile, FileMode.Open, FileAccess.Read);
                            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                            byte[] filehash = sha.ComputeHash(outs);
                            if (DFormat.CompareByteArray(dathash, filehash))
                            {
                                result = Results.OK;
                            }
                            else
                            {
                                // The file is closed and deleted so that the repeat attempt
                                // downloads it fresh instead of resuming from corrupt data.
                                outs.Close();
                                DFile.DelFile(dstfile);
                                result = Results.HashIncorrect;
                            }
                        }
                        catch
                        {
                            result = Results.OK;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The first matching test wins, so the 404 and 550 checks in the message
                        // text come before the general WebException branch. 404 is the HTTP status
                        // and 550 the FTP reply for a missing file.
                        if (ex is ArgumentException || ex is NotSupportedException || ex is UriFormatException || ex is PathTooLongException)
                        {
                            result = Results.InvalidFilename;
                        }
                        else if (ex is DirectoryNotFoundException || ex is FileNotFoundException || ex.Message.Contains("404") || ex.Message.Contains("550"))
                        {   // 550 entspricht folgendem Fehler:
                            // System.Net.WebException: Der Remoteserver hat mit Fehler geantwortet: (550) Aktion nicht durchgeführt.  --->  System.Net.WebException: Der Remoteserver hat mit Fehler geantwortet: (550) Aktion nicht durchgeführt.
                            result = Results.FileNotFound;
                        }
                        else if (ex is System.Net.WebException)
                        {
                            // Evaluating Connected writes result itself, and this assignment then
                            // replaces it with the classification.
                            result = Connected ? Results.ServerError : Results.ConnectionError;
                        }
                        else if (ex.GetBaseException() is SocketException)
                        {
                            // Connectivity is probed until it returns or the configured seconds
                            // elapse. retry turns true on the first success; otherwise result
                            // stays ConnectionError from the last probe.
                            outs.Close();
                            int toutTime = System.Environment.TickCount + (DConfiguration.SysConnectionTimeout * 1000);
                            do
                            {
                                if (retry = Connected)
                                {
                                    break;
                                }
                            } while (System.Environment.TickCount < toutTime);
                        }
                        else if (ex is System.Security.SecurityException || ex is System.UnauthorizedAccessException)
                        {
                            result = Results.FileSecurityError;
                        }
                        else if (ex is System.IO.IOException)
                        {
                            result = Results.FileAccessError;
                        }
                        else
                        {
                            result = Results.OtherError;
                            errormsg = ex.Message;
                        }
                    }
                    // A socket retry does not count toward tries. A hash mismatch repeats only
                    // once: the first mismatch moves tries from 1 to 2 and loops, and the second
                    // ends the loop.
                    if (!retry)
                    {   // Wiederholung nicht gefordert
                        if (result != Results.HashIncorrect)
                        {   // Hash-Fehler: maximal 1× wiederholen, danach auf anderem Protokoll fortsetzen
                            break;
                        }
                        else if (tries++ >= 2)
                        {
                            break;
                        }
                    }
                } while (true);

                // The protocol is switched only for FileNotFound or ServerError, and only when the
                // scheme was not supplied.
                if ((result != Results.FileNotFound && result != Results.ServerError) || defaultprotocol)
                {
                    break;
                }
            }
            while (i++ < 2);

            // Closes whatever streams the last attempt left open; closing an already closed stream
            // has no effect.
            try
            {
                if (ins != null)
                {
                    ins.Close();
                }
            }
            catch
            {
            }
            if (outs != null)
            {
                outs.Close();
            }
            return (result == Results.OK);
        }

        /// <summary>
        /// Datei auf einen FTP-Server schieben
        /// </summary>
        public bool PutFile(string srcfile, string dstfile, ITransferProgress progress)
        {
            // The destination is combined from the server base with Uri resolution. An empty
            // server makes new Uri throw, which maps to InvalidFilename.
            if (!File.Exists(srcfile))
            {
                result = Results.FileNotFound;
                return false;
            }
            WebClient client = new WebClient();
            client.Proxy = Proxy;
            if (user != null)
            {
                client.Credentials = new NetworkCredential(user, pwd);
            }
            try
            {
                // Without a reporter the upload is synchronous and sets OK itself. Otherwise
                // result comes from UploadFileCompleted.
                if (progress == null)
                {
                    client.UploadFile(new Uri(new Uri(server), dstfile), srcfile);
                }
                else
                {
                    this.progress = progress;
                    bytesTransferred = 0;
                    progress.Init(new FileInfo(srcfile).Length);
                    completed = false;
                    client.UploadProgressChanged += new UploadProgressChangedEventHandler(UploadProgressChanged);
                    client.UploadFileCompleted += new UploadFileCompletedEventHandler(UploadFileCompleted);
                    client.UploadFileAsync(new Uri(new Uri(server), dstfile), srcfile);
                    // Invoking an empty action at Background priority lets queued dispatcher work,
                    // such as the progress callbacks, run on this thread until completed is set.
                    // This requires a running WPF Application.
                    while (!completed)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate { }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                if (progress == null) result = Results.OK;
            }
            catch (Exception ex)
            {
                // Covers errors from the synchronous upload or from starting the asynchronous one.
                // Failures after an asynchronous start arrive in UploadFileCompleted instead.
                if (ex is ArgumentException || ex is NotSupportedException || ex is UriFormatException)
                {
                    result = Results.InvalidFilename;
                }
                else if (ex is WebException || ex.GetBaseException() is SocketException)
                {
                    result = Connected ? Results.ServerError : Results.ConnectionError;
                }
                else if (ex is SecurityException || ex is System.UnauthorizedAccessException)
                {
                    result = Results.FileSecurityError;
                }
                else if (ex is IOException)
                {
                    result = Results.FileAccessError;
                }
                else
                {
                    result = Results.OtherError;
                    errormsg = ex.Message;
                }
            }
            return (result == Results.OK);
        }

        private void UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            lock (this)
            {
                bytesTransferred = e.BytesSent;
            }
            // A speed of 0 is passed because the upload path computes no transfer rate.
            progress.SetProgress(e.BytesSent, 0);
        }

        private void UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                result = Results.OK;
            }
            else
            {
                // Every failure is reduced to a connection or server error. Evaluating Connected
                // here also writes result before this branch overwrites it.
                if (e.Error is SocketException || !Connected)
                {
                    result = Results.ConnectionError;
                }
                else
                {
                    result = Results.ServerError;
                }
            }
            // Set last so that the waiting loop in PutFile resumes only after result is final.
            completed = true;
        }

        /// <summary>
        /// Eventuell konfigurierten Proxy-Server einrichten
        /// </summary>
        private WebProxy Proxy
        {
            get
            {
                // A new proxy is built on every access. It is used only when the proxy type is
                // positive and a server name is set, and credentials are added only for a
                // non-empty user. A null return means requests use no proxy and Ping uses ICMP.
                if (DConfiguration.SysProxyType > 0 && !string.IsNullOrEmpty(DConfiguration.SysProxyServer))
                {
                    WebProxy proxy = new WebProxy(DConfiguration.SysProxyServer, DConfiguration.SysProxyPort);
                    if (!string.IsNullOrEmpty(DConfiguration.SysProxyUser))
                    {
                        proxy.Credentials = new NetworkCredential(DConfiguration.SysProxyUser, DConfiguration.SysProxyPwd);
                    }
                    return proxy;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
