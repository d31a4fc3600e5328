/*
 * Carries an alert code byte, exposed as SmptAlert, alongside the message of an EveException. The
 * code survives serialization: GetObjectData writes it under the key "alert", and the
 * serialization constructor reads the same key back.
 */
using System;
using System.Runtime.Serialization;

namespace Eve.Exception
{
    [Serializable]
    public sealed class EMailException : EveException
    {
        private readonly byte _alert;

        public byte SmptAlert => _alert;

        public EMailException(string sMessage, int alert)
            : base(sMessage)
        {
            // The int is narrowed to a byte; in an unchecked context, 300 becomes 44.
            _alert = (byte)alert;
        }

        internal EMailException(string sMessage, byte alert)
            : base(sMessage)
        {
            _alert = alert;
        }

        internal EMailException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _alert = info.GetByte("alert");
        }

        internal EMailException(string sMessage, System.Exception ex, byte alert)
            : base(sMessage, ex)
        {
            _alert = alert;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("alert", _alert);
        }
    }
}
