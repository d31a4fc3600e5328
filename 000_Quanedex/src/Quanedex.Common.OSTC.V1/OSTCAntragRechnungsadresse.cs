namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die abweichende Rechnungsadresse (leer, wenn keine abweicht).
    /// </summary>
    public class OSTCAntragRechnungsadresse
    {
        public string Re_Firma { get; set; }

        public string Re_Anrede { get; set; }

        public string Re_Strasse { get; set; }

        public string Re_PLZ { get; set; }

        public string Re_Ort { get; set; }
    }
}
