/*
 * Carries an alert code byte, exposed as SmptAlert, which every constructor requires from the
 * caller. The serialization constructor also receives it as a parameter, since no GetObjectData
 * override writes it into SerializationInfo.
 */
using System;

namespace Eve.Exception
{
    [Serializable]
    internal sealed class SmtpException : ApplicationException
    {
        private readonly byte _alert;

        public byte SmptAlert => _alert;

        /// <summary>
        /// Narrowed to a byte; in an unchecked context, 256 becomes 0.
        /// </summary>
        internal SmtpException(string message, int alert)
            : base(message)
        {
            _alert = (byte)alert;
        }

        internal SmtpException(string message, byte alert)
            : base(message)
        {
            _alert = alert;
        }
        internal SmtpException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context, byte alert)
            : base(info, context)
        {
            _alert = alert;
        }

        internal SmtpException(string message, System.Exception ex, byte alert)
            : base(message, ex)
        {
            _alert = alert;
        }
    }
}
