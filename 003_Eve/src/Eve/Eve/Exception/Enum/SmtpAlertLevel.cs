/*
 * Serializable byte-sized severity for SMTP alerts, Warning or Fatal, without a zero member.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum SmtpAlertLevel : byte
{
Warning = 1,
Fatal = 2
}
}
