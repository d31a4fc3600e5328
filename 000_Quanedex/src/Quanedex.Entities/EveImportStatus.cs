namespace Quanedex.Entities
{
    /// <summary>
    /// Der Status eines Eintrags der Importtabelle (<see cref="EveImport"/>).
    /// </summary>
    public enum EveImportStatus
    {
        /// <summary>Neu, noch nicht übernommen.</summary>
        Neu = 0,

        /// <summary>Erfolgreich übernommen.</summary>
        Erfolgreich = 1,

        /// <summary>Übernahme fehlgeschlagen.</summary>
        Fehler = 2,
    }
}
