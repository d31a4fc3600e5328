namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Der Stand eines Zertifizierungsantrags und, wenn das Zertifikat ausgestellt ist, wo es abgeholt wird.
    /// </summary>
    public class OSTCOrderResult
    {
        public OSTCOrderStatus Status { get; set; }

        public string DownloadUrl { get; set; }
    }
}
