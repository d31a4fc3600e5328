using System.Drawing;

namespace QUANEDEX.Olump.Properties
{
    /// <summary>
    /// Die Texte und das Programmsymbol des Eve-Clients.
    /// </summary>
    internal static class Resources
    {
        internal static string AppTitle => "Olümp";

        internal static string CreateNewItsgCertWarning =>
            "Für den Versand der SV-Meldungen benötigen Sie ein Zertifikat der ITSG. Es wird jetzt ein Zertifizierungsantrag erstellt, " +
            "an das Trustcenter der ITSG gesandt und ausgedruckt. Bitte senden Sie den unterschriebenen Antrag an die ITSG.\n\nWollen Sie fortfahren?";

        internal static string CreateNextItsgCertWarning =>
            "Ihr ITSG-Zertifikat läuft ab. Es wird jetzt ein Folgeantrag erstellt und an das Trustcenter der ITSG gesandt. Das neue " +
            "Zertifikat holen Sie mit \"Zertifizierungs-Antwort einlesen\" ab, sobald es ausgestellt ist.\n\nWollen Sie fortfahren?";

        internal static Icon Quanedex => new Icon(typeof(Resources).Assembly.GetManifestResourceStream("QUANEDEX.Olump.Resources.Quanedex.ico"));
    }
}
