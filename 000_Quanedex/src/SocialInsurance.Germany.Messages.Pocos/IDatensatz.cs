using System.Collections.Generic;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Ein Datensatz einer Meldedatei (Vorlauf-, Kommunikations-, Melde- oder Nachlaufsatz).
    /// Die Kennung steht in <see cref="Quanedex.SocialInsurance.Germany.Messages.Pocos.IDatensatz.KE"/>.
    /// </summary>
    public interface IDatensatz : Quanedex.SocialInsurance.Germany.Messages.Pocos.IDatensatz
    {
        /// <summary>
        /// Die Fehlermeldungen der Annahmestelle zu diesem Datensatz.
        /// </summary>
        IList<DBFE> DBFE { get; }

        /// <summary>
        /// Alle vorhandenen Datenbausteine des Datensatzes.
        /// </summary>
        IEnumerable<object> Datenbausteine { get; }
    }
}
