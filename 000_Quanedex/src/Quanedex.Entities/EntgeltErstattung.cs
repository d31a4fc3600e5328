using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Antrag auf Erstattung nach dem Aufwendungsausgleichsgesetz (AAG) für eine Person einer Firma.
    /// </summary>
    public class EntgeltErstattung
    {
        public virtual int Id { get; set; }

        public virtual Firma Firma { get; set; }

        public virtual Person Person { get; set; }

        /// <summary>
        /// Beginn des Erstattungszeitraums.
        /// </summary>
        public virtual DateTime ErstVon { get; set; }

        /// <summary>
        /// Ende des Erstattungszeitraums.
        /// </summary>
        public virtual DateTime ErstBis { get; set; }

        /// <summary>
        /// Der Antrag, den dieser Antrag storniert; <c>null</c> bei einem Antrag, der kein Storno ist.
        /// </summary>
        public virtual EntgeltErstattung IstStornoVon { get; set; }

        /// <summary>
        /// Der Stand der Erstattung.
        /// </summary>
        public virtual int Status { get; set; }
    }
}
