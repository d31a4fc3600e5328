namespace Quanedex.RvBea
{
    /// <summary>
    /// Das Verfahren einer rvBEA-Datei, wie sie <see cref="Payload.GetInfo"/> ermittelt.
    /// </summary>
    public struct PayloadInfo
    {
        /// <summary>Keine (gültige) rvBEA-Datei.</summary>
        public static readonly PayloadInfo Invalid = new PayloadInfo(Verfahren.Unbekannt);

        public PayloadInfo(Verfahren verfahren)
        {
            Verfahren = verfahren;
        }

        /// <summary>Ruft das rvBEA-Verfahren ab.</summary>
        public Verfahren Verfahren { get; }

        /// <summary>Ruft ab, ob die Datei eine rvBEA-Datei ist.</summary>
        internal bool IsValid => Verfahren != Verfahren.Unbekannt;
    }
}
