namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die Auswahl einer Signaturkarte oder eines Sicherheitssticks: Bezeichnung und PKCS#11-Treiber.
    /// </summary>
    public class CertificateSelector
    {
        /// <summary>Bezeichnung der Karte bzw. des Sticks.</summary>
        public virtual string Name { get; set; }

        /// <summary>Dateiname des PKCS#11-Treibers.</summary>
        public virtual string Driver { get; set; }

        /// <summary>Ob kein Treiber ausgewählt ist.</summary>
        public virtual bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Driver); }
        }

        public override string ToString()
        {
            return Name ?? Driver ?? string.Empty;
        }
    }
}
