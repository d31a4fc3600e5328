// Stand-in for Quanedex.Elster.Eric (EricBearbeiteVorgang): the result XML of EricBearbeiteVorgang (success, rule
// violations and hints).
namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Ergebnis einer Bearbeitung: <see cref="ErfolgTyp"/>, <see cref="FehlerRegelpruefungTyp"/> und <see cref="HinweisTyp"/>.
    /// </summary>
    public class EricBearbeiteVorgang
    {
        public EricBearbeiteVorgang(object[] items)
        {
            Items = items;
        }

        /// <summary>
        /// Die Einträge des Ergebnisses.
        /// </summary>
        public object[] Items { get; }
    }
}
