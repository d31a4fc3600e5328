namespace Quanedex.Entities
{
    /// <summary>
    /// Der Versandstatus einer Datensendung.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 9 sind fest: die A1-Ansicht vergleicht sie als Zahl (1 und 7 sind dort die ausgehenden,
    /// noch zu versendenden Zustände, 0 der noch nicht versandbereite Zustand). Zustände mit eigener Bedeutung haben
    /// einen eigenen Wert ab 10. Jeder Wert hat genau einen Namen: Texte (Meldungen, Anzeige) entstehen aus ihm.
    /// </remarks>
    public enum EveVersandStatus
    {
        /// <summary>Noch nicht versandbereit, Status unbestimmt.</summary>
        Undefiniert = 0,

        /// <summary>In Bearbeitung: wird noch bearbeitet, erscheint weder im Postausgang noch bei den gesendeten Daten.</summary>
        InBearbeitung = 10,

        /// <summary>Als Entwurf geschrieben, noch nicht versandbereit.</summary>
        WrittenDraft = 11,

        /// <summary>Wartet auf die Bestätigung durch den Anwender, noch nicht versandbereit.</summary>
        Confirm = 12,

        /// <summary>Bereitgestellt, bereit zum Versand.</summary>
        Bereitgestellt = 1,

        /// <summary>Beim Import (ELSTER) angenommen, die Prüfung der Daten war fehlerfrei: bereit zum Versand.</summary>
        Angenommen = 13,

        /// <summary>Angelegt (rvBEA-Registrierung, SV-Meldung) und im Postausgang.</summary>
        Created = 15,

        /// <summary>Von der Anwendung vorbereitet und im Postausgang.</summary>
        VorbereitetAnwendung = 16,

        /// <summary>Im Postausgang (AAG).</summary>
        Post = 18,

        /// <summary>Versandt, Rückmeldung steht noch aus.</summary>
        Gesendet = 2,

        /// <summary>Die erste ELSTER-Antwort ist eingegangen, die Quittung steht noch aus; kann nicht erneut bereitgestellt werden.</summary>
        Elster1Response = 20,

        /// <summary>Der Empfang wurde bestätigt, das Verarbeitungsergebnis steht noch aus.</summary>
        Empfangsbestätigung = 3,

        /// <summary>Die Übermittlung ist abgeschlossen.</summary>
        Completed = 21,

        /// <summary>Daten erfolgreich verarbeitet.</summary>
        Erfolgreich = 4,

        /// <summary>Daten teilweise verarbeitet.</summary>
        VersendetRueckmeldungTeilweiseAbgewiesen = 5,

        /// <summary>Daten wurden nicht verarbeitet.</summary>
        Abgewiesen = 6,

        /// <summary>Die Daten sind fehlerhaft (Prüfung mit Fehlern), sie stehen im Postausgang.</summary>
        Fehlerhaft = 7,

        /// <summary>Angehalten: der Versand wurde gestoppt.</summary>
        Stopped = 22,

        /// <summary>Zur Bearbeitung zurückgestellt.</summary>
        Edit = 23,

        /// <summary>Mobil vorbereitet, noch zu prüfen.</summary>
        VorbereitetMobil = 24,

        /// <summary>Die Annahmestelle hat bei der Annahme einen Fehler gemeldet.</summary>
        AnnahmeError = 25,

        /// <summary>Qualitätsprüfung nicht bestanden, nicht versendbar.</summary>
        Quality = 26,

        /// <summary>Die Übertragung ist fehlgeschlagen.</summary>
        Fehlgeschlagen = 8,

        /// <summary>Testdaten, nicht an die Annahmestelle übermittelt.</summary>
        TestNeu = 9,
    }
}
