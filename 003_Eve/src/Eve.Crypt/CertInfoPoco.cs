using System;

namespace Eve.Crypt
{
    /// <summary>
    /// Die angezeigten Eigenschaften eines Zertifikats.
    /// </summary>
    public class CertInfoPoco
    {
        /// <summary>Länge des öffentlichen Schlüssels in Bit.</summary>
        public int PubKeySize { get; set; }

        /// <summary>Der Signaturalgorithmus des Zertifikats.</summary>
        public string SigAlgo { get; set; }

        /// <summary>Beginn der Gültigkeit.</summary>
        public DateTime StartDatum { get; set; }

        /// <summary>Ende der Gültigkeit.</summary>
        public DateTime EndDatum { get; set; }
    }
}
