namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBEU - Europäische Versicherungsnummer und Staatsangehörigkeit.
    /// </summary>
    public class DBEU : Datenbaustein
    {
        /// <summary>
        /// Europaeische vsnr.
        /// </summary>
        public string EUVSNR { get; set; }

        /// <summary>
        /// Geburtsland.
        /// </summary>
        public int GBLD { get; set; }
    }
}
