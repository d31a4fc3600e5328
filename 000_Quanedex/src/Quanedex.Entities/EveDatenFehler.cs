using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Fehler, der beim Import oder bei der Übertragung einer Datensendung gemeldet wurde.
    /// </summary>
    /// <remarks>Fehler werden nach <see cref="SortIndex"/> und <see cref="RecordIndex"/> geordnet.</remarks>
    public class EveDatenFehler : IComparable<EveDatenFehler>
    {
        public virtual int Id { get; set; }

        /// <summary>Die Datensendung, zu der der Fehler gehört.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Der fehlerhafte Datensatz (leer, wenn der Fehler die ganze Datei betrifft).</summary>
        public virtual string DatenSatz { get; set; }

        /// <summary>Nummer des fehlerhaften Datensatzes in der Datei.</summary>
        public virtual int RecordIndex { get; set; }

        /// <summary>Reihenfolge der Fehler in der Anzeige.</summary>
        public virtual int SortIndex { get; set; }

        /// <summary>Fehlernummer des Empfängers.</summary>
        public virtual string FehlerCode { get; set; }

        /// <summary>Fehlertext.</summary>
        public virtual string FehlerText { get; set; }

        public virtual int CompareTo(EveDatenFehler other)
        {
            if (other == null)
            {
                return 1;
            }

            var result = SortIndex.CompareTo(other.SortIndex);
            if (result == 0)
            {
                result = RecordIndex.CompareTo(other.RecordIndex);
            }

            if (result == 0)
            {
                result = Id.CompareTo(other.Id);
            }

            if (result == 0 && !ReferenceEquals(this, other))
            {
                result = string.CompareOrdinal(FehlerCode + "\n" + FehlerText, other.FehlerCode + "\n" + other.FehlerText);
            }

            return result;
        }
    }
}
