namespace Quanedex.Entities
{
    /// <summary>
    /// Der Versandstatus einer Datensendung.
    /// </summary>
    /// <remarks>
    /// 1 und 7 sind die ausgehenden (noch zu versendenden) Zustände, 0 ist der noch nicht versandbereite Zustand;
    /// die Werte werden in Abfragen auch als Zahl verglichen. Gleichbedeutende Schreibweisen haben denselben Wert.
    /// </remarks>
    public enum EveVersandStatus
    {
        /// <summary>Noch nicht versandbereit (Status unbestimmt, in Bearbeitung).</summary>
        Undefiniert = 0,

        /// <summary>Wie <see cref="Undefiniert"/>.</summary>
        Undefined = Undefiniert,

        /// <summary>In Bearbeitung (wie <see cref="Undefiniert"/>).</summary>
        InBearbeitung = Undefiniert,

        /// <summary>Als Entwurf geschrieben (wie <see cref="Undefiniert"/>).</summary>
        WrittenDraft = Undefiniert,

        /// <summary>Wartet auf Bestätigung durch den Anwender (wie <see cref="Undefiniert"/>).</summary>
        Confirm = Undefiniert,

        /// <summary>Bereitgestellt, bereit zum Versand.</summary>
        Bereitgestellt = 1,

        /// <summary>Wie <see cref="Bereitgestellt"/>.</summary>
        BereitZumVersand = Bereitgestellt,

        /// <summary>Angenommen und versandbereit (wie <see cref="Bereitgestellt"/>).</summary>
        Angenommen = Bereitgestellt,

        /// <summary>Offen, noch nicht versandt (wie <see cref="Bereitgestellt"/>).</summary>
        Offen = Bereitgestellt,

        /// <summary>Angelegt und versandbereit (wie <see cref="Bereitgestellt"/>).</summary>
        Created = Bereitgestellt,

        /// <summary>Angelegt und versandbereit (wie <see cref="Bereitgestellt"/>).</summary>
        Create = Bereitgestellt,

        /// <summary>Von der Anwendung vorbereitet (wie <see cref="Bereitgestellt"/>).</summary>
        VorbereitetAnwendung = Bereitgestellt,

        /// <summary>Gültig und versandbereit (wie <see cref="Bereitgestellt"/>).</summary>
        Valid = Bereitgestellt,

        /// <summary>Im Postausgang (wie <see cref="Bereitgestellt"/>).</summary>
        Post = Bereitgestellt,

        /// <summary>In den Postausgang zurückgelegt (wie <see cref="Bereitgestellt"/>).</summary>
        Outgoing = Bereitgestellt,

        /// <summary>Versandt, Rückmeldung steht noch aus.</summary>
        Gesendet = 2,

        /// <summary>Wie <see cref="Gesendet"/>.</summary>
        Send = Gesendet,

        /// <summary>Wartet auf die Quittung (wie <see cref="Gesendet"/>).</summary>
        Warte_auf_Quittung = Gesendet,

        /// <summary>Versandt ohne Rückmeldung (wie <see cref="Gesendet"/>).</summary>
        VersendetOhneRueckmeldung = Gesendet,

        /// <summary>Versand war in Ordnung, Rückmeldung abholbar (wie <see cref="Gesendet"/>).</summary>
        VersandOkay = Gesendet,

        /// <summary>Eingereicht (wie <see cref="Gesendet"/>).</summary>
        Submitted = Gesendet,

        /// <summary>Quittung abholbar (wie <see cref="Gesendet"/>).</summary>
        Quittung = Gesendet,

        /// <summary>Rückmeldeliste abholbar (wie <see cref="Gesendet"/>).</summary>
        Elster_ListeVorhanden = Gesendet,

        /// <summary>Signiert versandt, Rückmeldung abholbar (wie <see cref="Gesendet"/>).</summary>
        SignedReady = Gesendet,

        /// <summary>Beim Empfänger hinzugefügt, Rückmeldung abholbar (wie <see cref="Gesendet"/>).</summary>
        Added = Gesendet,

        /// <summary>Erste ELSTER-Antwort erhalten, Quittung steht noch aus (wie <see cref="Gesendet"/>).</summary>
        Elster1Response = Gesendet,

        /// <summary>Der Empfang wurde bestätigt, das Verarbeitungsergebnis steht noch aus.</summary>
        Empfangsbestätigung = 3,

        /// <summary>Versandt mit positiver Rückmeldung (wie <see cref="Empfangsbestätigung"/>).</summary>
        VersendetMitPositiverRueckmeldung = Empfangsbestätigung,

        /// <summary>Übermittlung abgeschlossen (wie <see cref="Empfangsbestätigung"/>).</summary>
        Completed = Empfangsbestätigung,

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

        /// <summary>Versandbereit, aber fehlerhaft oder angehalten.</summary>
        Fehlerhaft = 7,

        /// <summary>Mit Fehlern vorbereitet (wie <see cref="Fehlerhaft"/>).</summary>
        PreparedWithErrors = Fehlerhaft,

        /// <summary>Beim Import als fehlerhaft erkannt (wie <see cref="Fehlerhaft"/>).</summary>
        ImportierenFehler = Fehlerhaft,

        /// <summary>Angehalten (wie <see cref="Fehlerhaft"/>).</summary>
        Stopped = Fehlerhaft,

        /// <summary>Zur Bearbeitung zurückgestellt (wie <see cref="Fehlerhaft"/>).</summary>
        Edit = Fehlerhaft,

        /// <summary>Mobil vorbereitet, noch zu prüfen (wie <see cref="Fehlerhaft"/>).</summary>
        VorbereitetMobil = Fehlerhaft,

        /// <summary>Fehler bei der Annahme (wie <see cref="Fehlerhaft"/>).</summary>
        AnnahmeError = Fehlerhaft,

        /// <summary>Qualitätsprüfung nicht bestanden, nicht versendbar (wie <see cref="Fehlerhaft"/>).</summary>
        Quality = Fehlerhaft,

        /// <summary>Die Übertragung ist fehlgeschlagen.</summary>
        Fehlgeschlagen = 8,

        /// <summary>Fehler bei der Übertragung (wie <see cref="Fehlgeschlagen"/>).</summary>
        FehlerBeiÜbertragung = Fehlgeschlagen,

        /// <summary>Testdaten, nicht an die Annahmestelle übermittelt.</summary>
        TestNeu = 9,
    }
}
