using System;

namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Das Trustcenter hat den Zertifizierungsantrag abgelehnt.
    /// </summary>
    public class OSTCApplicationRequestException : Exception
    {
        public OSTCApplicationRequestException(string message)
            : base(message)
        {
        }
    }
}
