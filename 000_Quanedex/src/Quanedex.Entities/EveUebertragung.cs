using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Übertragungsschritt einer Datensendung (Versand oder Abholung) mit den Ablageorten von Anfrage und Antwort.
    /// </summary>
    /// <remarks>Übertragungen werden nach ihrem Zeitpunkt geordnet.</remarks>
    public class EveUebertragung : IComparable<EveUebertragung>
    {
        public virtual int Id { get; set; }

        /// <summary>Die Datensendung, zu der die Übertragung gehört.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Zeitpunkt der Übertragung.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Die Art der Übertragung.</summary>
        public virtual EveUebertragungsArt Art { get; set; }

        /// <summary>Ablageort der gesendeten Anfrage.</summary>
        public virtual string Daten1 { get; set; }

        /// <summary>Ablageort der empfangenen Antwort.</summary>
        public virtual string Daten2 { get; set; }

        /// <summary>Ob die Übertragung erfolgreich war.</summary>
        public virtual bool Erfolg { get; set; }

        /// <summary>Ob dies die abschließende Übertragung ihres Schritts ist.</summary>
        public virtual bool UebertragungsSchrittAbgeschlossen { get; set; }

        public virtual int CompareTo(EveUebertragung other)
        {
            if (other == null)
            {
                return 1;
            }

            var result = Timestamp.CompareTo(other.Timestamp);
            if (result == 0)
            {
                result = Id.CompareTo(other.Id);
            }

            if (result == 0 && !ReferenceEquals(this, other))
            {
                result = string.CompareOrdinal(Daten1 + "\n" + Daten2, other.Daten1 + "\n" + other.Daten2);
            }

            return result;
        }
    }
}
