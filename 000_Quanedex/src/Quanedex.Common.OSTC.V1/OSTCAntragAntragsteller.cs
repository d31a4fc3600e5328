namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Der Antragsteller: der Absender und sein Ansprechpartner; das Kennwort dient der telefonischen Legitimation.
    /// </summary>
    public class OSTCAntragAntragsteller
    {
        public string IK_BN { get; set; }

        public string Firma { get; set; }

        public string Anrede { get; set; }

        public string Nachname { get; set; }

        public string Strasse { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Telefon { get; set; }

        public string Telefax { get; set; }

        public string Email { get; set; }

        public string Kennwort { get; set; }
    }
}
