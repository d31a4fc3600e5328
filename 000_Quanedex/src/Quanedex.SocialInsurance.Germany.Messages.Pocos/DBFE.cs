using SocialInsurance.Germany.Messages.Pocos;

namespace Quanedex.SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBFE unter seinem früheren Namensraum. Grundlage von
    /// <see cref="global::SocialInsurance.Germany.Messages.Pocos.DBFE"/>, damit Aufrufer mit dem früheren Namensraum
    /// dieselben Fehlerbausteine sehen.
    /// </summary>
    public class DBFE : Datenbaustein
    {
        /// <summary>
        /// Fehlernummer (7 Stellen) und Fehlertext.
        /// </summary>
        public string FE { get; set; }
    }
}
