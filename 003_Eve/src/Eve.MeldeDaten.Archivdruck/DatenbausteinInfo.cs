using System;
using System.Collections.Generic;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Beschreibt einen Datenbaustein, der einem Datensatz folgen kann: seine Kennung, seinen Typ,
    /// ob er im Datensatz vorhanden ist und wie lang er ist. Aus der Reihenfolge der Bausteine
    /// ergibt sich die Position jedes Bausteins im Datensatz.
    /// </summary>
    /// <typeparam name="T">Typ des Datensatzes.</typeparam>
    public class DatenbausteinInfo<T> where T : IDatensatz
    {
        private readonly Func<T, bool> _istVorhanden;
        private readonly Func<T, int> _laenge;

        /// <param name="istVorhanden">Liefert, ob der Baustein im Datensatz vorhanden ist.</param>
        /// <param name="laenge">Liefert die Länge des Bausteins im Datensatz.</param>
        public DatenbausteinInfo(Func<T, bool> istVorhanden, Func<T, int> laenge)
        {
            if (istVorhanden == null) throw new ArgumentNullException(nameof(istVorhanden));
            if (laenge == null) throw new ArgumentNullException(nameof(laenge));

            _istVorhanden = istVorhanden;
            _laenge = laenge;
        }

        /// <summary>
        /// Kennung des Datenbausteins (z. B. "DBNA").
        /// </summary>
        public string Kennzeichen { get; set; }

        /// <summary>
        /// Klasse des Datenbausteins.
        /// </summary>
        public Type Datentyp { get; set; }

        /// <summary>
        /// Liefert die Position eines Datenbausteins hinter dem Grundsatz des Datensatzes.
        /// </summary>
        /// <remarks>
        /// Die Bausteine folgen dem Grundsatz in der angegebenen Reihenfolge; nicht vorhandene Bausteine
        /// belegen keinen Platz. Ein Baustein, der nicht aufgeführt ist (z. B. DBFE), steht hinter allen
        /// vorhandenen. Der Aufrufer zählt die Grundsatzlänge und 1 hinzu: geliefert wird daher die Zahl der
        /// Zeichen vor dem Baustein weniger eins, damit sich der 0-basierte Index im Datensatz ergibt.
        /// </remarks>
        /// <param name="datensatz">Der Datensatz.</param>
        /// <param name="datenbausteine">Die möglichen Bausteine des Datensatzes in ihrer Reihenfolge.</param>
        /// <param name="kennzeichen">Kennung des gesuchten Bausteins.</param>
        public static int GetPositionOfRecord(T datensatz, IEnumerable<DatenbausteinInfo<T>> datenbausteine, string kennzeichen)
        {
            if (datenbausteine == null) throw new ArgumentNullException(nameof(datenbausteine));

            var laengeDavor = 0;
            foreach (var info in datenbausteine)
            {
                if (string.Equals(info.Kennzeichen, kennzeichen, StringComparison.OrdinalIgnoreCase))
                    break;

                if (info._istVorhanden(datensatz))
                    laengeDavor += info._laenge(datensatz);
            }

            return laengeDavor - 1;
        }
    }
}
