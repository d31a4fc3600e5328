/*
 * Serializable byte-sized reasons for e-mail alerts, spaced in steps of ten.
 */
using System;

namespace Eve.Exception.Enum
{
[Serializable]
public enum EMailAlertDescription : byte
{
CloseNotify = 0,
UnexpectedMessage = 10,
LicenseError = 20,
AttachmentError = 30,
SendEmailError = 40,
RecieveEmailError = 50
}
}
