using ExtraStandard;

namespace Eve.Uebertragung.Dsrv.Messages
{
    /// <summary>
    /// DataTransfer von DEÜV-Sofortmeldungen an die DSRV.
    /// </summary>
    public class DsrvMessageDataSupplySofortmeldung : DsrvMessageDataSupply
    {
        public DsrvMessageDataSupplySofortmeldung(DsrvTransferMethodHandler handler)
            : base(handler, ExtraTransportProcedure.Deuev, "http://www.extra-standard.de/profile/DEUEV/1.4")
        {
        }

        protected override string DataType => ExtraStandard.GkvKomServer.ExtraDataType.Meldung;
    }
}
