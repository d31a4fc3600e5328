using System;

namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die Adressen des Trustcenters.
    /// </summary>
    public static class Network
    {
        public static class Base
        {
            /// <summary>Der Zertifizierungsdienst (<see cref="DConfiguration.OluempOstcServerUrl"/>).</summary>
            public static Uri Production => new Uri(DConfiguration.OluempOstcServerUrl);
        }
    }
}
