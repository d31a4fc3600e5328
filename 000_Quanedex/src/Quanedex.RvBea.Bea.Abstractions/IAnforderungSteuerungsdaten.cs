namespace Quanedex.RvBea.Bea.Abstractions
{
    /// <summary>
    /// Die Steuerungsdaten einer <see cref="IAnforderung"/>.
    /// </summary>
    public interface IAnforderungSteuerungsdaten
    {
        /// <summary>Ruft die Versicherungsnummer ab.</summary>
        string Vsnr { get; }

        /// <summary>Ruft das Aktenzeichen des Verursachers ab.</summary>
        string Azvu { get; }

        /// <summary>Ruft die ID ab, auf die sich die Antwort beziehen muss.</summary>
        string Bezugs_Id { get; }
    }
}
