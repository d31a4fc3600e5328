/*
 * Carries an alert code byte, exposed as CertAlert. The message-only constructor sets it to 1, and
 * every other constructor takes it from the caller. The serialization constructor also receives
 * the code as a parameter, since no GetObjectData override stores it in SerializationInfo.
 */
using System;

namespace Eve.Exception
{
    [Serializable]
    internal sealed class Pkcs10Exception : ApplicationException
    {
        private readonly byte _alert;

        public byte CertAlert => _alert;

        internal Pkcs10Exception(string sMessage)
            : base(sMessage)
        {
            _alert = 1;
        }

        internal Pkcs10Exception(string sMessage, int alert)
            : base(sMessage)
        {
            // Narrowed to a byte; in an unchecked context, 257 becomes 1.
            _alert = (byte)alert;
        }

        internal Pkcs10Exception(string sMessage, byte alert)
            : base(sMessage)
        {
            _alert = alert;
        }

        internal Pkcs10Exception(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context, byte alert)
            : base(info, context)
        {
            _alert = alert;
        }

        internal Pkcs10Exception(string sMessage, System.Exception ex, byte alert)
            : base(sMessage, ex)
        {
            _alert = alert;
        }
    }
}
