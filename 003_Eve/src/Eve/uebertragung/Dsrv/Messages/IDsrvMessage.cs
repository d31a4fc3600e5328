/*
 * A Dsrv message that exposes a DsrvTransferMethodHandler through Handler.
 */
namespace Eve.Uebertragung.Dsrv.Messages
{
	public interface IDsrvMessage
	{
		DsrvTransferMethodHandler Handler { get; }
	}
}
