namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die Software, die den Zertifizierungsantrag stellt.
    /// </summary>
    public class OSTCClientInfo
    {
        public static OSTCClientInfo Default { get; } = new OSTCClientInfo { Manufacturer = "Quanedex GmbH", Product = DOffice.Product };

        public string Manufacturer { get; private set; }

        public string Product { get; private set; }
    }
}
