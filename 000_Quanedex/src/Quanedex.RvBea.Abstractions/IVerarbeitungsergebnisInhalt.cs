namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Der Inhalt eines <see cref="IVerarbeitungsergebnis"/>.
    /// </summary>
    public interface IVerarbeitungsergebnisInhalt
    {
    }
}
