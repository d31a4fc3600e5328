namespace Quanedex.Entities
{
    /// <summary>
    /// Der Versandstatus einer Datensendung.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 9 sind fest: die A1-Ansicht vergleicht sie als Zahl (1 und 7 sind dort die ausgehenden,
    /// noch zu versendenden Zustände, 0 der noch nicht versandbereite Zustand). Gleichbedeutende Schreibweisen haben
    /// denselben Wert, Zustände mit eigener Bedeutung einen eigenen Wert ab 10. Zustände, die der Client beim Abholen
    /// der Rückmeldungen gleich behandelt (er holt nur <see cref="Send"/> ab, die Ansicht prüft ihre Schreibweise
    /// erneut), haben denselben Wert wie <see cref="Gesendet"/>.
    /// </remarks>
    public enum EveVersandStatus
    {
        /// <summary>Noch nicht versandbereit, Status unbestimmt.</summary>
        Undefiniert = 0,

        /// <summary>Wie <see cref="Undefiniert"/>.</summary>
        Undefined = Undefiniert,

        /// <summary>In Bearbeitung: wird noch bearbeitet, erscheint weder im Postausgang noch bei den gesendeten Daten.</summary>
        InBearbeitung = 10,

        /// <summary>Als Entwurf geschrieben, noch nicht versandbereit.</summary>
        WrittenDraft = 11,

        /// <summary>Wartet auf die Bestätigung durch den Anwender, noch nicht versandbereit.</summary>
        Confirm = 12,

        /// <summary>Bereitgestellt, bereit zum Versand.</summary>
        Bereitgestellt = 1,

        /// <summary>Wie <see cref="Bereitgestellt"/>.</summary>
        BereitZumVersand = Bereitgestellt,

        /// <summary>
        /// Erneut in den Postausgang gelegt ("Zum Versand bereitstellen", wie <see cref="Bereitgestellt"/>; die
        /// A1-Ansicht zeigt nur 1 und 7 im Postausgang).
        /// </summary>
        Outgoing = Bereitgestellt,

        /// <summary>Beim Import (ELSTER) angenommen, die Prüfung der Daten war fehlerfrei.</summary>
        Angenommen = 13,

        /// <summary>Offen: der Versand (ELSTER) steht an, wurde aber noch nicht begonnen.</summary>
        Offen = 14,

        /// <summary>Angelegt (rvBEA-Registrierung, SV-Meldung) und im Postausgang.</summary>
        Created = 15,

        /// <summary>Wie <see cref="Created"/>.</summary>
        Create = Created,

        /// <summary>Von der Anwendung vorbereitet und im Postausgang.</summary>
        VorbereitetAnwendung = 16,

        /// <summary>Gültig (ELSTER-Prüfung bestanden) und im Postausgang.</summary>
        Valid = 17,

        /// <summary>Im Postausgang (AAG).</summary>
        Post = 18,

        /// <summary>Versandt, Rückmeldung steht noch aus.</summary>
        Gesendet = 2,

        /// <summary>Wie <see cref="Gesendet"/>.</summary>
        Send = Gesendet,

        /// <summary>Wartet auf die Quittung (wie <see cref="Gesendet"/>).</summary>
        Warte_auf_Quittung = Gesendet,

        /// <summary>Versandt ohne Rückmeldung (wie <see cref="Gesendet"/>).</summary>
        VersendetOhneRueckmeldung = Gesendet,

        /// <summary>Eingereicht (wie <see cref="Gesendet"/>).</summary>
        Submitted = Gesendet,

        /// <summary>
        /// Versand in Ordnung, Rückmeldung abholbar (wie <see cref="Gesendet"/>: die Gesamtansicht gibt das Abholen
        /// für diesen Status frei, der Client holt nur <see cref="Send"/> ab).
        /// </summary>
        VersandOkay = Gesendet,

        /// <summary>
        /// Quittung abholbar (wie <see cref="Gesendet"/>: die AAG-Ansicht holt nur diesen Status ab, der Client reicht
        /// ihr nur <see cref="Send"/> weiter).
        /// </summary>
        Quittung = Gesendet,

        /// <summary>
        /// Rückmeldeliste abholbar (wie <see cref="Gesendet"/>: die A1-Ansicht holt nur diesen Status ab, der Client
        /// reicht ihr nur <see cref="Send"/> weiter).
        /// </summary>
        Elster_ListeVorhanden = Gesendet,

        /// <summary>
        /// Signiert versandt, Rückmeldung abholbar (wie <see cref="Gesendet"/>: die rvBEA-Ansicht holt nur diesen
        /// Status ab, der Client reicht ihr nur <see cref="Send"/> weiter).
        /// </summary>
        SignedReady = Gesendet,

        /// <summary>Beim Empfänger (ELSTER) hinzugefügt, die Bestätigung ist noch abzuholen.</summary>
        Added = 19,

        /// <summary>Die erste ELSTER-Antwort ist eingegangen, die Quittung steht noch aus; kann nicht erneut bereitgestellt werden.</summary>
        Elster1Response = 20,

        /// <summary>Der Empfang wurde bestätigt, das Verarbeitungsergebnis steht noch aus.</summary>
        Empfangsbestätigung = 3,

        /// <summary>Versandt mit positiver Rückmeldung (wie <see cref="Empfangsbestätigung"/>).</summary>
        VersendetMitPositiverRueckmeldung = Empfangsbestätigung,

        /// <summary>Die Übermittlung ist abgeschlossen.</summary>
        Completed = 21,

        /// <summary>Daten erfolgreich verarbeitet.</summary>
        Erfolgreich = 4,

        /// <summary>Versandt, Rückmeldung vorhanden (wie <see cref="Erfolgreich"/>).</summary>
        VersendetRueckmeldungVorhanden = Erfolgreich,

        /// <summary>Vollständig quittiert (wie <see cref="Erfolgreich"/>).</summary>
        Quittung_Komplett = Erfolgreich,

        /// <summary>Positiv bestätigt ohne Fehler (wie <see cref="Erfolgreich"/>).</summary>
        AcknowledgedPositiveNoError = Erfolgreich,

        /// <summary>Versandt und fehlerfrei angenommen (wie <see cref="Erfolgreich"/>).</summary>
        Versendet = Erfolgreich,

        /// <summary>Daten teilweise verarbeitet.</summary>
        VersendetRueckmeldungTeilweiseAbgewiesen = 5,

        /// <summary>Teilweise quittiert (wie <see cref="VersendetRueckmeldungTeilweiseAbgewiesen"/>).</summary>
        Quittung_Teilweise = VersendetRueckmeldungTeilweiseAbgewiesen,

        /// <summary>Positiv bestätigt mit Fehlern (wie <see cref="VersendetRueckmeldungTeilweiseAbgewiesen"/>).</summary>
        AcknowledgedPositiveWithError = VersendetRueckmeldungTeilweiseAbgewiesen,

        /// <summary>Daten wurden nicht verarbeitet.</summary>
        Abgewiesen = 6,

        /// <summary>Versandt, Rückmeldung abgewiesen (wie <see cref="Abgewiesen"/>).</summary>
        VersendetRueckmeldungAbgewiesen = Abgewiesen,

        /// <summary>Fehlerhaft quittiert (wie <see cref="Abgewiesen"/>).</summary>
        Quittung_Fehlerhaft = Abgewiesen,

        /// <summary>Die Daten sind fehlerhaft (Prüfung mit Fehlern), sie stehen im Postausgang.</summary>
        Fehlerhaft = 7,

        /// <summary>Mit Fehlern vorbereitet (wie <see cref="Fehlerhaft"/>).</summary>
        PreparedWithErrors = Fehlerhaft,

        /// <summary>Beim Import als fehlerhaft erkannt (wie <see cref="Fehlerhaft"/>).</summary>
        ImportierenFehler = Fehlerhaft,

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

        /// <summary>Fehler bei der Übertragung (wie <see cref="Fehlgeschlagen"/>).</summary>
        FehlerBeiÜbertragung = Fehlgeschlagen,

        /// <summary>Testdaten, nicht an die Annahmestelle übermittelt.</summary>
        TestNeu = 9,
    }
}
