namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Die Angaben zum Arbeitgeber in einer A1-Rückmeldung.
    /// </summary>
    public interface IA1AngabenArbeitgeber
    {
        /// <summary>Ruft die Datensatz-ID des Antrags ab, auf den sich die Rückmeldung bezieht.</summary>
        string Datensatz_ID_Ursprungsmeldung { get; }
    }
}
