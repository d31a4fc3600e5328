using SocialInsurance.Germany.Messages.Pocos;

namespace Quanedex.SocialInsurance.Germany.Messages.Pocos.ELENA
{
    /// <summary>
    /// ELENA-Datensatz DSVV unter seinem früheren Namensraum. Grundlage von
    /// <see cref="global::SocialInsurance.Germany.Messages.Pocos.ELENA.DSVV"/>, damit Aufrufer mit dem früheren
    /// Namensraum dieselben Datensätze sehen.
    /// </summary>
    public class DSVV : Datensatz
    {
        /// <summary>
        /// Versicherungsnummer oder Verfahrensnummer.
        /// </summary>
        public string VSNRVFNR { get; set; }
    }
}
