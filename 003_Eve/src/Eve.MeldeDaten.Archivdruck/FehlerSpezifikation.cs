namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Beschreibung eines Fehlers oder Hinweises aus dem Fehlerkatalog eines Datensatzes oder Datenbausteins.
    /// </summary>
    public class FehlerSpezifikation
    {
        /// <summary>
        /// Fehler mit Bezug auf ein Feld.
        /// </summary>
        /// <param name="fehlerId">Fehlernummer (z. B. "DBGB001").</param>
        /// <param name="feldKuerzel">Kurzbezeichnung des geprüften Feldes.</param>
        /// <param name="beschreibung">Beschreibung der Prüfung.</param>
        public FehlerSpezifikation(string fehlerId, string feldKuerzel, string beschreibung)
        {
            FehlerId = fehlerId;
            FeldKuerzel = feldKuerzel;
            Beschreibung = beschreibung;
            Art = FehlerArt.Fehler;
        }

        /// <summary>
        /// Fehler oder Hinweis der Annahmestelle, meist ohne Bezug auf ein Feld (z. B. Prüffälle):
        /// die Bezeichnung wird zur Beschreibung, der erläuternde Text zum Bearbeitungshinweis.
        /// </summary>
        /// <param name="art">Fehler oder Hinweis.</param>
        /// <param name="fehlerId">Fehlernummer (z. B. "DSVVH00").</param>
        /// <param name="feldKuerzel">Kurzbezeichnung des Feldes oder null.</param>
        /// <param name="langbezeichnung">Bezeichnung des Fehlers.</param>
        /// <param name="beschreibung">Erläuterung, was zu tun ist.</param>
        public FehlerSpezifikation(FehlerArt art, string fehlerId, string feldKuerzel, string langbezeichnung, string beschreibung)
        {
            Art = art;
            FehlerId = fehlerId;
            FeldKuerzel = feldKuerzel;
            Beschreibung = langbezeichnung;
            BearbeitungsHinweis = beschreibung;
        }

        /// <summary>
        /// Fehler oder Hinweis.
        /// </summary>
        public FehlerArt Art { get; }

        /// <summary>
        /// Fehlernummer.
        /// </summary>
        public string FehlerId { get; }

        /// <summary>
        /// Kurzbezeichnung des betroffenen Feldes; null, wenn der Fehler keinem Feld gilt.
        /// </summary>
        public string FeldKuerzel { get; }

        /// <summary>
        /// Beschreibung des Fehlers.
        /// </summary>
        public string Beschreibung { get; }

        /// <summary>
        /// Hinweis zur Bearbeitung; null, wenn der Fehlerkatalog keinen enthält.
        /// </summary>
        public string BearbeitungsHinweis { get; }
    }
}
