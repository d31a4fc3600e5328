using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Grundlage aller Datensätze: Kennung, Fehlerbausteine und die Aufzählung der vorhandenen Datenbausteine.
    /// </summary>
    public abstract class Datensatz : IDatensatz
    {
        /// <summary>
        /// Kennung des Datensatzes.
        /// </summary>
        public string KE { get; set; }

        /// <summary>
        /// Die Fehlermeldungen der Annahmestelle zu diesem Datensatz.
        /// </summary>
        public IList<DBFE> DBFE { get; set; } = new List<DBFE>();

        /// <summary>
        /// Alle vorhandenen Datenbausteine des Datensatzes in der Reihenfolge ihrer Eigenschaften;
        /// Listen von Datenbausteinen werden einzeln aufgeführt.
        /// </summary>
        public IEnumerable<object> Datenbausteine
        {
            get
            {
                foreach (var property in GetType().GetProperties().Where(x => x.Name != nameof(Datenbausteine) && x.GetIndexParameters().Length == 0))
                {
                    var value = property.GetValue(this);
                    if (value is Datenbaustein || value is IDatensatz)
                    {
                        yield return value;
                    }
                    else if (value is IEnumerable items && !(value is string))
                    {
                        foreach (var item in items.OfType<Datenbaustein>())
                        {
                            yield return item;
                        }
                    }
                }
            }
        }
    }
}
