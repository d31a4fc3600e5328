// Stand-in for Quanedex.Elster.Eric (ErfolgTyp): the success entry of the EricBearbeiteVorgang result.
namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Erfolgreiche Bearbeitung.
    /// </summary>
    public class ErfolgTyp
    {
    }
}
