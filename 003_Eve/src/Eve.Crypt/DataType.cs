/*
 * Byte codes that tag data as an ELSTER or ITSG certificate, PKCS#12 container or private key.
 */
using System;

namespace Eve.Crypt
{
    [Serializable]
    public enum DataType : byte
    {
        ElsterCert = 0x01,
        ElsterP12 = 0x02,
        ElsterPrivateKey = 0x03,

        ItsgCert = 0x04,
        ItsgP12 = 0x05,
        ItsgPrivateKey = 0x06
    }
}
