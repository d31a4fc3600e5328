namespace Quanedex.Entities.Enums
{
    /// <summary>
    /// Das Ergebnis eines Vorgangs im Protokoll des UV-Stammdatendienstes (<see cref="ProtokollUVMeldung"/>).
    /// </summary>
    public enum ProtokollUVMeldungStatus
    {
        /// <summary>
        /// Der Vorgang wurde erfolgreich abgeschlossen.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// Der Vorgang wurde fehlerhaft abgeschlossen.
        /// </summary>
        Fehler = 2,
    }
}
