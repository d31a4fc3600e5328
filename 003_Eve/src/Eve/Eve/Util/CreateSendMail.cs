using Quanedex.Entities;

namespace Eve.Util
{
/// <summary>
/// Delegat für das Mail-Versenden
/// </summary>
public delegate ISendMail CreateSendMail(EveSettings settings);
}
