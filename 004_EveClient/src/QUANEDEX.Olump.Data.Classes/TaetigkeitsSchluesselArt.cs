namespace QUANEDEX.Olump.Data.Classes
{
    /// <summary>
    /// Die Form des Tätigkeitsschlüssels im Datenbaustein DBME.
    /// </summary>
    public enum TaetigkeitsSchluesselArt
    {
        /// <summary>Kein Tätigkeitsschlüssel angegeben.</summary>
        Keine = 0,

        /// <summary>Kein fünf- oder neunstelliger numerischer Schlüssel.</summary>
        Ungueltig = 1,

        /// <summary>Der fünfstellige Schlüssel (bis 2011).</summary>
        FuenfZeichenSchluessel = 2,

        /// <summary>Der neunstellige Schlüssel (KldB 2010).</summary>
        NeunZeichenSchluessel = 3,
    }
}
