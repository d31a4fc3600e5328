namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die Angaben, die das Trustcenter einträgt (beim Antrag leer).
    /// </summary>
    public class OSTCAntragTrustcenter
    {
        public string Returncode { get; set; }

        public string Fehlercode { get; set; }

        public string Eingangsnummer { get; set; }
    }
}
