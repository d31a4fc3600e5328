// Stand-in for the product's licence server: keeps what it is sent and refuses every login and activation.
using System.Net;

namespace StandInServer
{
    public sealed class LicenseService : Service
    {
        public const string LoginRejected = "Die Anmeldedaten wurden vom Lizenzserver abgelehnt.";
        public const string RequestRejected = "Der Lizenzserver hat die Anfrage abgelehnt.";

        public override string Prefix => "/license/";

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            if (request.HttpMethod == "POST" && subPath == "login")
                WriteJson(response, 401, new { error = LoginRejected });
            else // activations/validate, activations/update and anything else
                WriteJson(response, 403, new { error = RequestRejected });
        }
    }
}
