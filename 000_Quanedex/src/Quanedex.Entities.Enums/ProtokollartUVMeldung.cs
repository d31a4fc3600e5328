namespace Quanedex.Entities.Enums
{
    /// <summary>
    /// Die Art eines Vorgangs im Protokoll des UV-Stammdatendienstes (<see cref="ProtokollUVMeldung"/>).
    /// </summary>
    public enum ProtokollartUVMeldung
    {
        /// <summary>
        /// Anfrage der Stammdaten über den Kommunikationsserver.
        /// </summary>
        AnfrageKomRv = 1,

        /// <summary>
        /// Stornierung einer Anfrage über den Kommunikationsserver.
        /// </summary>
        StornieranfrageKomRv = 2,

        /// <summary>
        /// Abholung der Stammdaten.
        /// </summary>
        Stammdaten = 3,
    }
}
