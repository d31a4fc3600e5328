namespace Quanedex.SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Ein Datensatz einer Meldedatei unter seinem früheren Namensraum. Grundlage von
    /// <see cref="global::SocialInsurance.Germany.Messages.Pocos.IDatensatz"/>, damit Aufrufer mit dem früheren
    /// Namensraum dieselben Datensätze sehen.
    /// </summary>
    public interface IDatensatz
    {
        /// <summary>
        /// Kennung des Datensatzes (z. B. VOSZ, DSKO, DSME, NCSZ).
        /// </summary>
        string KE { get; }
    }
}
