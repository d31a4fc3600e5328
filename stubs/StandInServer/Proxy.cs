// Stand-in for the internet between the product and its remote parties: an HTTP proxy on 127.0.0.1 that the product's
// proxy setting points at. It takes plain requests (absolute URI) and HTTPS tunnels (CONNECT, TLS ended here with the
// stand-in's own certificate) and hands each request to the stand-in services as /<host>/<path>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace StandInServer
{
    public static class Proxy
    {
        /// <summary>The certificate of the TLS side; its fingerprint is what the product accepts as an exception.</summary>
        public static readonly X509Certificate2 Zertifikat = Zertifikate.Erzeugen("CN=StandInServer");

        public static void Start(int port, int servicePort)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Handle(client, servicePort)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = "proxy" }.Start();
        }

        private static void Handle(TcpClient client, int servicePort)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var head = ReadHead(stream, out var headers);
                    var parts = head.Split(' ');
                    if (parts[0] == "CONNECT")
                    {
                        var host = parts[1].Split(':')[0];
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(Zertifikat, false, SslProtocols.Tls12, false);
                        stream = tls;
                        head = ReadHead(stream, out headers);
                        parts = head.Split(' ');
                        parts[1] = "https://" + host + parts[1];
                    }

                    Forward(stream, parts[0], new Uri(parts[1]), headers, servicePort);
                }
                catch (Exception e)
                {
                    Program.Log($"  proxy: {e.Message}");
                }
            }
        }

        private static void Forward(Stream stream, string method, Uri uri, Dictionary<string, string> headers, int servicePort)
        {
            if (headers.TryGetValue("expect", out var expect) && expect.StartsWith("100", StringComparison.Ordinal))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");

            var body = new byte[headers.TryGetValue("content-length", out var length) ? int.Parse(length) : 0];
            for (var read = 0; read < body.Length;)
                read += Math.Max(1, stream.Read(body, read, body.Length - read));

            var request = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{servicePort}/{uri.Host}{uri.PathAndQuery}");
            request.Proxy = null;
            request.Method = method;
            if (headers.TryGetValue("content-type", out var contentType))
                request.ContentType = contentType;
            if (body.Length != 0)
                using (var output = request.GetRequestStream())
                    output.Write(body, 0, body.Length);

            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }

            using (response)
            using (var content = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(content);
                Write(stream, $"HTTP/1.1 {(int)response.StatusCode} {response.StatusDescription}\r\nContent-Type: {response.ContentType}\r\n" +
                              $"Content-Length: {content.Length}\r\nConnection: close\r\n\r\n");
                content.WriteTo(stream);
                stream.Flush();
            }
        }

        private static string ReadHead(Stream stream, out Dictionary<string, string> headers)
        {
            var first = ReadLine(stream);
            headers = new Dictionary<string, string>();
            for (var line = ReadLine(stream); line.Length != 0; line = ReadLine(stream))
            {
                var colon = line.IndexOf(':');
                headers[line.Substring(0, colon).Trim().ToLowerInvariant()] = line.Substring(colon + 1).Trim();
            }

            return first;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (var b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                    throw new IOException("Die Verbindung wurde vorzeitig geschlossen.");
                if (b != '\r')
                    line.Append((char)b);
            }

            return line.ToString();
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
