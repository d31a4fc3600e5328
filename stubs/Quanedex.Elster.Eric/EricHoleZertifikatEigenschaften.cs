// Stand-in for Quanedex.Elster.Eric (EricHoleZertifikatEigenschaften): the result of EricHoleZertifikatEigenschaften.
namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Eigenschaften eines ELSTER-Zertifikats.
    /// </summary>
    public class EricHoleZertifikatEigenschaften
    {
        internal EricHoleZertifikatEigenschaften(EricZertifikatEigenschaften verschluesselungszertifikateigenschaften)
        {
            Verschluesselungszertifikateigenschaften = verschluesselungszertifikateigenschaften;
        }

        /// <summary>
        /// Eigenschaften des Verschlüsselungszertifikats.
        /// </summary>
        public EricZertifikatEigenschaften Verschluesselungszertifikateigenschaften { get; }
    }
}
