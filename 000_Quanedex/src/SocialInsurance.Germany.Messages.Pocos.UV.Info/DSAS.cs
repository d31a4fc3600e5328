namespace SocialInsurance.Germany.Messages.Pocos.UV.Info
{
    /// <summary>
    /// Feste Angaben zum Datensatz DSAS (Anforderung Stammdaten der Unfallversicherung).
    /// </summary>
    public static class DSAS
    {
        /// <summary>
        /// Die Kennung des Verfahrens im Dateinamen einer Datei mit DSAS-Sätzen (Stammdatendienst der Unfallversicherung).
        /// </summary>
        public const string Dateikennung = "UVSD";
    }
}
