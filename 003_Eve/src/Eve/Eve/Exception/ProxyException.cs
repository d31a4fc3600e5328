/*
 * Exception that carries a one-byte proxy alert code alongside its message. Each constructor
 * stores the code, whether given as the enum, an int or a byte, and exposes it through ProxyAlert.
 */
using System;

namespace Eve.Exception
{
    [Serializable]
    internal sealed class ProxyException : ApplicationException
    {
        private readonly byte _alert;

        public byte ProxyAlert => _alert;

        internal ProxyException(string sMessage, Enum.ProxyAlertDescription proxyAlertDescription)
            : base(sMessage)
        {
            _alert = (byte)proxyAlertDescription;
        }

        internal ProxyException(string sMessage, int alert)
            : base(sMessage)
        {
            // An unchecked cast keeps only the low 8 bits, so 300 becomes 44.
            _alert = (byte)alert;
        }

        internal ProxyException(string sMessage, byte alert)
            : base(sMessage)
        {
            _alert = alert;
        }
        /// <summary>
        /// The alert is not read from the serialization info, so the caller must supply it.
        /// </summary>
        internal ProxyException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context, byte alert)
            : base(info, context)
        {
            _alert = alert;
        }

        internal ProxyException(string sMessage, System.Exception ex, byte alert)
            : base(sMessage, ex)
        {
            _alert = alert;
        }
    }
}
