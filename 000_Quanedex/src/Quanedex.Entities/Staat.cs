namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Staat mit seinem Staatsangehörigkeitsschlüssel.
    /// </summary>
    public class Staat
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der Staatsangehörigkeitsschlüssel, wie er in den Meldungen steht.
        /// </summary>
        public virtual string Schluessel { get; set; }

        /// <summary>
        /// Die Staatsangehörigkeit, z. B. "deutsch".
        /// </summary>
        public virtual string Angehoerigkeit { get; set; }
    }
}
