namespace Quanedex.Entities
{
    /// <summary>
    /// Der Status einer <see cref="EveExtraInformation"/>.
    /// </summary>
    public enum EveExtraInformationStatus
    {
        /// <summary>Überholt, der Ausgang ist unbekannt.</summary>
        Unknown = 0,

        /// <summary>Aktuell, in Arbeit.</summary>
        Init = 1,

        /// <summary>Mit Fehler beendet.</summary>
        Error = 2,
    }
}
