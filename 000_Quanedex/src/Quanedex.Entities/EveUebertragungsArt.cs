namespace Quanedex.Entities
{
    /// <summary>
    /// Die Art einer Übertragung (Schritt) einer Datensendung.
    /// </summary>
    public enum EveUebertragungsArt
    {
        /// <summary>Lieferung (Versand) der Daten.</summary>
        Versenden = 1,

        /// <summary>Empfang (Abholung) einer Rückmeldung.</summary>
        Empfangen = 2,

        /// <summary>Versand eines Entgeltnachweises über HTTP.</summary>
        EntgeltnachweisHttpVersand = 3,

        /// <summary>Abruf der Verarbeitungsbestätigung eines Entgeltnachweises über HTTP.</summary>
        EntgeltnachweisHttpGenehmigung = 4,
    }
}
