namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Die Steuerungsdaten eines A1-Datensatzes.
    /// </summary>
    public interface IA1Steuerungsdaten
    {
        /// <summary>Ruft die Datensatz-ID ab.</summary>
        string Datensatz_ID { get; }

        /// <summary>Ruft die Betriebsnummer des Absenders ab.</summary>
        string Absendernummer { get; }

        /// <summary>Ruft die Betriebsnummer des Empfängers ab.</summary>
        string Empfaengernummer { get; }
    }
}
