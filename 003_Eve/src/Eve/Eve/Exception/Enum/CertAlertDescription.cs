/*
 * Serializable byte-sized certificate alert reasons: expired or invalid format.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum CertAlertDescription : byte
{
IsExpired = 0,
InvalidFormat = 10
}
}
