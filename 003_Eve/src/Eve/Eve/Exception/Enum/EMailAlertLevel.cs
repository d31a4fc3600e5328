/*
 * Serializable byte-sized severity for e-mail alerts, Warning or Fatal, without a zero member.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum EMailAlertLevel : byte
{
Warning = 1,
Fatal = 2
}
}
