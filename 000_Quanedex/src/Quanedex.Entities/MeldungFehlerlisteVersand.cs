namespace Quanedex.Entities
{
    /// <summary>
    /// Ein zurückgemeldeter Fehler zu einer versandten DEÜV-Meldung.
    /// </summary>
    public class MeldungFehlerlisteVersand
    {
        public virtual int Id { get; set; }

        public virtual DeuevMeldung DeuevMeldung { get; set; }

        public virtual Person Person { get; set; }

        /// <summary>
        /// Der Eintrag der Fehlerliste, wenn die Fehlernummer dort bekannt ist.
        /// </summary>
        public virtual MeldungFehlerliste MeldungFehlerliste { get; set; }

        /// <summary>
        /// Die Fehlernummer wie zurückgemeldet.
        /// </summary>
        public virtual string AlternativeFehlernummer { get; set; }

        /// <summary>
        /// Der Fehlertext wie zurückgemeldet.
        /// </summary>
        public virtual string AlternativeFehlermeldung { get; set; }
    }
}
