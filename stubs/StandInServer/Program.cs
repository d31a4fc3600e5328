// Stand-in server for the product's remote parties: one HttpListener on 127.0.0.1 dispatching by path prefix to a service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace StandInServer
{
    public static class Program
    {
        // Adding a service is one line here: a new Service subclass in its own file.
        private static readonly Service[] Services =
        {
            new LicenseService(),
            new BackupStoreService(false),
            new BackupStoreService(true),
            new InformationService(),
            new Annahmestellen(),
            new ExtraServer("verarbeitung.gkv-kommunikationsserver.de", "19878051"),
            new ExtraServer("itsg.eservice-drv.de", "66667777"),
            new ExtraServer("itsg.eservicet-drv.de", "66667777"),
            new TrustCenterService(),
        };

        public static int Main(string[] args)
        {
            var port = 8734;
            var proxyPort = 0;
            var annahmestellen = new List<string>(Annahmestellen.Server);
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port > 0 && port < 65536)
                    i++;
                else if (args[i] == "--proxy-port" && i + 1 < args.Length && int.TryParse(args[i + 1], out proxyPort) && proxyPort > 0 && proxyPort < 65536)
                    i++;
                else if (args[i] == "--annahmestelle" && i + 1 < args.Length)
                    annahmestellen.Add(args[++i]);
                else
                {
                    Console.Error.WriteLine("usage: StandInServer [--port N] [--proxy-port P] [--annahmestelle BN]...   (N, P in 1..65535, default 8734 and N+1)");
                    return 2;
                }
            }

            annahmestellen.ForEach(Annahmestellen.Hinzufuegen);

            var prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Log($"listening on {prefix}");
            proxyPort = proxyPort == 0 ? port + 1 : proxyPort;
            Proxy.Start(proxyPort, port);
            Log($"proxy on 127.0.0.1:{proxyPort}, TLS certificate {Proxy.Zertifikat.Thumbprint}");

            Console.CancelKeyPress += (s, e) => listener.Close();
            new Thread(() => Serve(listener)) { IsBackground = true, Name = "listener" }.Start();

            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);          // started in the background: run until killed
            else
                while (Console.In.ReadLine() != null) { } // interactive: run until stdin is closed (Ctrl+D) or Ctrl+C
            listener.Close();
            return 0;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                Handle(context);
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            try
            {
                var service = Services.FirstOrDefault(s => path.StartsWith(s.Prefix, StringComparison.Ordinal));
                if (service == null)
                    Service.WriteJson(context.Response, 404, new { error = $"Unbekannter Pfad {path}." });
                else
                    service.Handle(context, path.Substring(service.Prefix.Length), Service.ReadBody(request));
            }
            catch (Exception e)
            {
                Log($"  error: {e}");
                try { Service.WriteJson(context.Response, 500, new { error = e.Message }); } catch (Exception) { /* response already sent */ }
            }
            Log($"{request.HttpMethod} {path} -> {context.Response.StatusCode}");
            context.Response.Close();
        }

        internal static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }

    /// <summary>One remote party: answers the requests below its path prefix.</summary>
    public abstract class Service
    {
        /// <summary>Path prefix this service handles, with leading and trailing slash, e.g. "/license/".</summary>
        public abstract string Prefix { get; }

        internal void Handle(HttpListenerContext context, string subPath, string body)
        {
            Respond(context.Request, context.Response, subPath, body);
        }

        /// <summary>Answer one request; <paramref name="subPath"/> is the path after <see cref="Prefix"/>.</summary>
        protected abstract void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body);

        internal static string ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody) return "";
            // A body without a content type (a binary upload) is read as ISO-8859-1, which keeps each byte as one char.
            var encoding = request.ContentType == null ? Encoding.GetEncoding(28591) : request.ContentEncoding ?? Encoding.UTF8;
            using (var reader = new StreamReader(request.InputStream, encoding))
                return reader.ReadToEnd();
        }

        public static void WriteJson(HttpListenerResponse response, int status, object value)
        {
            var bytes = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(value));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
