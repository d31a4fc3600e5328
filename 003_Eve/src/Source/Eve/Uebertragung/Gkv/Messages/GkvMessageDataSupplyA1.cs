/*
 * Delivery variant whose packages carry the data type ExtraDataType.Meldung; all envelope and
 * package building is inherited.
 */
using Quanedex.Entities;
using Quanedex.Common.OSTC;

using ExtraStandard;

using Eve.Crypt;
using Eve.Uebertragung.Extra14;

using E=ExtraStandard.Extra14;
using System.Xml.Serialization;
using Eve.MeldeDaten;

namespace Eve.Uebertragung.Gkv.Messages
{
    public class GkvMessageDataSupplyA1 : GkvMessageDataSupply
    {
        public GkvMessageDataSupplyA1(GkvTransferMethodHandler handler) : base(handler)
        {

        }

        protected override string DataType => ExtraStandard.GkvKomServer.ExtraDataType.Meldung;
    }
}
