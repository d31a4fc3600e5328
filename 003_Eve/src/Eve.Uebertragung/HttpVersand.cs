/*
 * Sends a byte payload as an HTTP POST and keeps the response body in memory. Both public Send
 * overloads delegate to SendInternal. SendInternal writes the body, then reads the whole reply,
 * and returns false with ErrMsg set if either step fails. GetMsgFromWebException turns a
 * WebException into that text, and the class also exposes it internally.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;

using Quanedex.Common;

using ExtraStandard;

using log4net;

namespace Eve.Uebertragung
{
    using Exception = System.Exception;
    internal class HttpVersand
    {
        /// <summary>
        /// The logger lives in the EveMain.LogRepositoryName repository and is keyed by this
        /// declaring type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        private EveMain _app;
        public HttpVersand(EveMain app)
        {
            _app = app;
            // HttpWebRequest.Timeout is in milliseconds, so the default is 30 seconds.
            Timeout = 30000;
        }

        /// <summary>
        /// Only failure paths write this, and a later success does not clear it, so read it only
        /// after Send returns false.
        /// </summary>
        public string ErrMsg { get; private set; }
        /// <summary>
        /// Stays null unless the full response body has been copied.
        /// </summary>
        public byte[] Response { get; private set; }
        public int Timeout { get; set; }

        [Obsolete]
        public bool Send(string uri, string postData)
        {
            // The string is encoded with the eXTra default encoding before it is sent as raw
            // bytes.
            byte[] buffer = ExtraUtilities.DefaultExtraEncoding.GetBytes(postData);
            return this.Send(uri, buffer);
        }

        public bool Send(string uri, byte[] postData)
        {
            return this.SendInternal(uri, postData, null);
        }

        /// <summary>
        /// The optional updateRequest hook can adjust the request after the defaults are set. Both
        /// overloads pass null. The write phase and the read phase each have their own catch
        /// blocks, and a write failure returns before any response is requested.
        /// </summary>
        private bool SendInternal(string uri, byte[] postData, Action<HttpWebRequest> updateRequest)
        {
            Log.Debug("Parameter uri: " + uri);
            // Cleared first so that a failed call never leaves the previous call's body here.
            Response = null;

            // The whole exchange runs inside this guard's scope, and every return path disposes
            // it.
            using (new SslCertificateGuard())
            {
                // A malformed uri or a failed cast throws here, outside the try blocks, so the
                // caller gets the exception instead of false.
                HttpWebRequest req = (HttpWebRequest)DInetConnection.CreateWebRequest(new Uri(uri));
                req.Timeout = Timeout;
                req.Credentials = CredentialCache.DefaultCredentials;
                req.Method = "POST";
                req.ContentType = "application/octet-stream";

                updateRequest?.Invoke(req);
                // Set after the hook, so the length always matches postData. A null postData
                // throws here.
                req.ContentLength = postData.Length;

                try
                {
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        Log.Debug("post data...");
                        reqStream.Write(postData, 0, postData.Length);
                        reqStream.Close();
                    }
                }
                catch (WebException ex)
                {
                    this.ErrMsg = GetMsgFromWebException(ex);
                    Log.Error("Fehler beim Senden des Http-Requests: " + this.ErrMsg, ex);
                    return false;
                }
                catch (Exception ex)
                {
                    this.ErrMsg = ex.Message;
                    Log.Error("Fehler beim Senden des Http-Requests: " + this.ErrMsg, ex);
                    return false;
                }

                try
                {
                    using (WebResponse resp = req.GetResponse())
                    using (Stream respStream = resp.GetResponseStream())
                    {
                        // The full body is buffered in memory before Response is assigned.
                        MemoryStream ms = new MemoryStream();
                        respStream.CopyTo(ms);
                        Response = ms.ToArray();
                    }
                }
                catch (WebException ex)
                {
                    // For HTTP error statuses, GetResponse throws a WebException. ErrMsg then gets
                    // the status text and Response stays null.
                    this.ErrMsg = GetMsgFromWebException(ex);
                    Log.Error("Fehler beim Lesen der Http-Response: " + this.ErrMsg, ex);
                    return false;
                }
                catch (Exception ex)
                {
                    this.ErrMsg = ex.Message;
                    Log.Error("Fehler beim Lesen der Http-Response: " + this.ErrMsg, ex);
                    return false;
                }

                Log.Debug("Rückgabewert ist true");
                return true;
            }
        }

        /// <summary>
        /// For a ProtocolError that carries a response, returns two lines. A 404, for example,
        /// gives "Status Code : NotFound" followed by "Status Description : Not Found". In every
        /// other case it returns the exception's Message. Exceptions raised while building the text
        /// are swallowed, so the result can be null.
        /// </summary>
        internal static string GetMsgFromWebException(WebException webException)
        {
            string msg = null;
            try
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse response = (HttpWebResponse)webException.Response;

                    if (response != null)
                    {
                        msg = new System.Text.StringBuilder()
                            .AppendFormat("Status Code : {0}", response.StatusCode)
                            .AppendLine()
                            .AppendFormat("Status Description : {0}", response.StatusDescription)
                            .ToString();
                    }
                }

                if (msg == null)
                {
                    msg = webException.Message;
                }
            }
            catch { }

            return msg;
        }
    }
}
