// Stand-in for the product's information service: keeps the usage reports each installation sends under its id,
// answers queries for them and forgets an id on request.
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public sealed class InformationService : Service
    {
        private readonly Dictionary<string, List<JToken>> _reports = new Dictionary<string, List<JToken>>();

        public override string Prefix => "/information/";

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            lock (_reports)
            {
                _reports.TryGetValue(subPath, out var reports);
                if (request.HttpMethod == "POST")
                {
                    if (reports == null)
                        _reports[subPath] = reports = new List<JToken>();
                    reports.Add(JToken.Parse(body));
                    WriteJson(response, 200, new { reports = reports.Count });
                }
                else if (reports == null)
                    WriteJson(response, 404, new { error = $"Unter der Kennung {subPath} wurde nichts berichtet." });
                else if (request.HttpMethod == "DELETE")
                {
                    _reports.Remove(subPath);
                    WriteJson(response, 200, new { reports = 0 });
                }
                else
                    WriteJson(response, 200, reports);
            }
        }
    }
}
