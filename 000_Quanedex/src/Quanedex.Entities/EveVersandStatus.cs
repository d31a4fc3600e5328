namespace Quanedex.Entities
{
    /// <summary>
    /// Der Versandstatus einer Datensendung.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 9 sind fest: die A1-Ansicht vergleicht sie als Zahl (1 und 7 sind dort die ausgehenden,
    /// noch zu versendenden Zustände, 0 der noch nicht versandbereite Zustand). Zustände mit eigener Bedeutung haben
    /// einen eigenen Wert ab 10. Jeder Wert hat genau einen Namen: Texte (Meldungen, Anzeige) entstehen aus ihm.
    /// Der Postausgang aller Ansichten zeigt <see cref="Bereitgestellt"/> und <see cref="Fehlerhaft"/>, die gesendeten
    /// Daten alles außer diesen beiden und <see cref="Undefiniert"/>.
    /// </remarks>
    public enum EveVersandStatus
    {
        /// <summary>Noch nicht versandbereit, Status unbestimmt.</summary>
        Undefiniert = 0,

        /// <summary>Bereitgestellt: im Postausgang, bereit zum Versand (auch eine beim Import geprüfte ELSTER-Meldung).</summary>
        Bereitgestellt = 1,


        /// <summary>Versandt, Rückmeldung steht noch aus.</summary>
        Gesendet = 2,

        /// <summary>Die erste ELSTER-Antwort ist eingegangen, die Quittung steht noch aus; kann nicht erneut bereitgestellt werden.</summary>
        Elster1Response = 20,

        /// <summary>Der Empfang wurde bestätigt, das Verarbeitungsergebnis steht noch aus.</summary>
        Empfangsbestätigung = 3,

        /// <summary>Daten erfolgreich verarbeitet.</summary>
        Erfolgreich = 4,

        /// <summary>Daten teilweise verarbeitet.</summary>
        VersendetRueckmeldungTeilweiseAbgewiesen = 5,

        /// <summary>Daten wurden nicht verarbeitet.</summary>
        Abgewiesen = 6,

        /// <summary>Die Daten sind fehlerhaft (Prüfung mit Fehlern), sie stehen im Postausgang.</summary>
        Fehlerhaft = 7,

        /// <summary>Qualitätsprüfung nicht bestanden, nicht versendbar.</summary>
        Quality = 26,

        /// <summary>Die Übertragung ist fehlgeschlagen.</summary>
        Fehlgeschlagen = 8,

        /// <summary>Testdaten, nicht an die Annahmestelle übermittelt.</summary>
        TestNeu = 9,
    }
}
