using ExtraStandard;

namespace Eve.Uebertragung.Dsrv.Messages
{
    /// <summary>
    /// DataTransfer von rvBEA- und A1-Meldungen an die DSRV.
    /// </summary>
    public class DsrvMessageDataSupplyRvBea : DsrvMessageDataSupply
    {
        private readonly string _dataType;

        public DsrvMessageDataSupplyRvBea(DsrvTransferMethodHandler handler, string extraDataType)
            : base(handler, ExtraTransportProcedure.RvBea, "http://www.extra-standard.de/profile/rvBEA/1.0")
        {
            _dataType = extraDataType;
        }

        protected override string DataType => _dataType;
    }
}
