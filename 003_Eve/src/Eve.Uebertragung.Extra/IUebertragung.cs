/*
 * Internal contract for a transfer whose Send call returns an UebertragungReturnInfo.
 */
namespace Eve.Uebertragung
{
	internal interface IUebertragung
	{
		UebertragungReturnInfo Send();
	}
}
