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

        /// <summary>
        /// Gleich ist eine Auswahl derselben Art mit demselben Namen und Treiber (so findet die Einstellungsseite die
        /// gespeicherte Auswahl in ihrer Liste wieder).
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CertificateSelector other && other.GetType() == GetType() && other.Name == Name && other.Driver == Driver;
        }

        public override int GetHashCode()
        {
            return (Driver ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return Name ?? Driver ?? string.Empty;
        }
    }
}
