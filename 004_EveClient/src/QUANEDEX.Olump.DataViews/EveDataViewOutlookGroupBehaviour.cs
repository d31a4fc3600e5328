using System;

namespace QUANEDEX.Olump.DataViews
{
    /// <summary>
    /// Wie ein Filter einer Datenansicht in der Navigationsleiste erscheint.
    /// </summary>
    [Flags]
    public enum EveDataViewOutlookGroupBehaviour
    {
        /// <summary>In seiner Gruppe, unter der Überschrift seiner Untergruppe.</summary>
        Normal = 0,

        /// <summary>Nicht angezeigt.</summary>
        Ignore = 1,

        /// <summary>In seiner Gruppe, ohne Überschrift der Untergruppe.</summary>
        NoSubGroup = 2
    }
}
