namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Aufbereitete Fehlermeldung zu einem Datensatz oder Datenbaustein für den Archivdruck:
    /// Fehlerbeschreibung samt Bezeichnung und Inhalt des betroffenen Feldes.
    /// </summary>
    public class FehlerInfo
    {
        /// <summary>
        /// Fehlermeldung zu einem Feld.
        /// </summary>
        /// <param name="datenbaustein">Kennung des Datensatzes oder Datenbausteins (z. B. "DBGB").</param>
        /// <param name="feldLangBezeichnung">Langbezeichnung des Feldes.</param>
        /// <param name="beschreibung">Beschreibung des Fehlers.</param>
        /// <param name="kuerzel">Fehlernummer.</param>
        /// <param name="feldInhalt">Inhalt des Feldes im Datensatz.</param>
        public FehlerInfo(string datenbaustein, string feldLangBezeichnung, string beschreibung, string kuerzel, string feldInhalt = null)
            : this(FehlerArt.Fehler, datenbaustein, feldLangBezeichnung, beschreibung, kuerzel, feldInhalt, null)
        {
        }

        /// <summary>
        /// Fehlermeldung oder Hinweis mit Bearbeitungshinweis.
        /// </summary>
        public FehlerInfo(FehlerArt art, string datenbaustein, string feldLangBezeichnung, string beschreibung, string kuerzel, string feldInhalt, string bearbeitungsHinweis)
        {
            Art = art;
            Datenbaustein = datenbaustein;
            FeldLangBezeichnung = feldLangBezeichnung;
            Beschreibung = beschreibung;
            Kuerzel = kuerzel;
            FeldInhalt = feldInhalt;
            BearbeitungsHinweis = bearbeitungsHinweis;
        }

        /// <summary>
        /// Fehler oder Hinweis.
        /// </summary>
        public FehlerArt Art { get; }

        /// <summary>
        /// Kennung des Datensatzes oder Datenbausteins.
        /// </summary>
        public string Datenbaustein { get; }

        /// <summary>
        /// Langbezeichnung des betroffenen Feldes; null, wenn der Fehler keinem Feld gilt.
        /// </summary>
        public string FeldLangBezeichnung { get; }

        /// <summary>
        /// Beschreibung des Fehlers.
        /// </summary>
        public string Beschreibung { get; }

        /// <summary>
        /// Fehlernummer.
        /// </summary>
        public string Kuerzel { get; }

        /// <summary>
        /// Inhalt des betroffenen Feldes.
        /// </summary>
        public string FeldInhalt { get; }

        /// <summary>
        /// Hinweis zur Bearbeitung.
        /// </summary>
        public string BearbeitungsHinweis { get; }
    }
}
