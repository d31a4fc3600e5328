namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Der Bearbeitungsstand eines Zertifizierungsantrags beim Trustcenter.
    /// </summary>
    public enum OSTCOrderStatus
    {
        /// <summary>Der Antrag ist (noch) nicht bekannt.</summary>
        Unknown,

        /// <summary>Der Antrag wartet auf den unterschriebenen Ausdruck.</summary>
        Waiting,

        /// <summary>Das Zertifikat ist ausgestellt und kann abgeholt werden.</summary>
        Finished,

        /// <summary>Das Zertifikat kann nicht abgeholt werden.</summary>
        Rejected,

        /// <summary>Der Antrag ist fehlgeschlagen.</summary>
        Error
    }
}
