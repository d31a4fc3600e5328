namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Spezifikation eines Feldes in einem Datensatz oder Datenbaustein fester Länge:
    /// Anfangs- und Endposition (1-basiert, einschließlich), Datentyp, Art der Angabe und Bezeichnungen.
    /// </summary>
    public class FeldSpec
    {
        /// <summary>
        /// Datentyp eines Feldes.
        /// </summary>
        public enum Typ
        {
            /// <summary>Alphanumerisches Feld (an).</summary>
            AlphaNumerisch,

            /// <summary>Numerisches Feld (n).</summary>
            Numerisch,

            /// <summary>Numerisches Feld mit Nachkommastellen.</summary>
            NumerischNk
        }

        /// <summary>
        /// Art der Angabe eines Feldes.
        /// </summary>
        public enum Art
        {
            /// <summary>Das Feld muss immer angegeben werden (M).</summary>
            Mussangabe,

            /// <summary>Das Feld muss unter bestimmten Bedingungen angegeben werden (m).</summary>
            MussangabeUnterBedingungen,

            /// <summary>Das Feld ist anzugeben, soweit der Inhalt bekannt ist (p).</summary>
            PflichtangabeSoweitBekannt,

            /// <summary>Das Feld kann angegeben werden (K).</summary>
            Kannangabe
        }

        /// <summary>
        /// Erzeugt die Spezifikation eines Feldes.
        /// </summary>
        /// <param name="startPos">Anfangsposition des Feldes (1-basiert).</param>
        /// <param name="endPos">Endposition des Feldes (1-basiert, einschließlich).</param>
        /// <param name="typ">Datentyp des Feldes.</param>
        /// <param name="art">Art der Angabe.</param>
        /// <param name="kurzBezeichnung">Kurzbezeichnung des Feldes (z. B. "KE").</param>
        /// <param name="langBezeichnung">Langbezeichnung des Feldes (z. B. "KENNUNG").</param>
        public FeldSpec(int startPos, int endPos, Typ typ, Art art, string kurzBezeichnung, string langBezeichnung)
        {
            StartPos = startPos;
            EndPos = endPos;
            Feldtyp = typ;
            Angabe = art;
            Kurzbezeichnung = kurzBezeichnung;
            Langbezeichnung = langBezeichnung;
        }

        /// <summary>
        /// Erzeugt die Spezifikation eines Feldes, für Aufrufe mit diesen Argumentnamen (<see cref="DatensatzMvds"/>).
        /// Die Art steht vor dem Datentyp nur, damit sich die Signatur von der des Konstruktors oben unterscheidet.
        /// </summary>
        /// <param name="startPosition">Anfangsposition des Feldes (1-basiert).</param>
        /// <param name="endPosition">Endposition des Feldes (1-basiert, einschließlich).</param>
        /// <param name="art">Art der Angabe.</param>
        /// <param name="fieldType">Datentyp des Feldes.</param>
        /// <param name="kuerzel">Kurzbezeichnung des Feldes (z. B. "KE").</param>
        /// <param name="langbezeichnung">Langbezeichnung des Feldes (z. B. "KENNUNG").</param>
        public FeldSpec(int startPosition, int endPosition, Art art, Typ fieldType, string kuerzel, string langbezeichnung)
            : this(startPosition, endPosition, fieldType, art, kuerzel, langbezeichnung)
        {
        }

        /// <summary>
        /// Anfangsposition des Feldes (1-basiert).
        /// </summary>
        public int StartPos { get; }

        /// <summary>
        /// Endposition des Feldes (1-basiert, einschließlich).
        /// </summary>
        public int EndPos { get; }

        /// <summary>
        /// Datentyp des Feldes.
        /// </summary>
        public Typ Feldtyp { get; }

        /// <summary>
        /// Art der Angabe des Feldes.
        /// </summary>
        public Art Angabe { get; }

        /// <summary>
        /// Kurzbezeichnung des Feldes.
        /// </summary>
        public string Kurzbezeichnung { get; }

        /// <summary>
        /// Langbezeichnung des Feldes.
        /// </summary>
        public string Langbezeichnung { get; }
    }
}
