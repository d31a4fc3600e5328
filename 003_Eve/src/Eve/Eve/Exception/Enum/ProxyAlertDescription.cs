/*
 * Serializable byte-sized reasons for proxy alerts, from close notification through SOCKS and
 * network errors, spaced by ten.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum ProxyAlertDescription : byte
{
CloseNotify = 0,
SocksError = 10,
FailureSocksServer = 20,
ConnectionNotAllowed = 30,
NetworkUnreachable = 40,
HostUnreachable = 50,
ConnectionRefused = 60,
TtlExpired = 70,
AddressTypeNotSupported = 80
}
}
