/*
 * Serializable byte-sized severity level, Warning or Fatal, with no zero member.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum AlertLevel : byte
{
Warning = 1,
Fatal = 2
}
}
