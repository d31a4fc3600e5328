namespace ExtraStandard.GkvKomServer
{
    /// <summary>
    /// Profile (Transport/@profile) der Nachrichten an den GKV-Kommunikationsserver.
    /// </summary>
    public static class ExtraProfile
    {
        /// <summary>DEÜV-Profil für eXTra 1.4.</summary>
        public const string DeuevGkv14 = "http://www.extra-standard.de/profile/DEUEV/1.4";
    }
}
