namespace SocialInsurance.Germany.Messages.Pocos.ELENA
{
    /// <summary>
    /// ELENA-Datensatz Versicherungsnummern-/Verfahrensnummernvergabe DSVV (Version 01).
    /// Die Versicherungs- oder Verfahrensnummer steht in
    /// <see cref="Quanedex.SocialInsurance.Germany.Messages.Pocos.ELENA.DSVV.VSNRVFNR"/>.
    /// </summary>
    public class DSVV : Quanedex.SocialInsurance.Germany.Messages.Pocos.ELENA.DSVV
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }
    }
}
