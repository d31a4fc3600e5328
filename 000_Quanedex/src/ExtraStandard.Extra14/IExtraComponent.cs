namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Bestandteil des Rumpfs einer eXTra-Nachricht (Paket oder Nutzdaten).
    /// </summary>
    public interface IExtraComponent
    {
    }
}
