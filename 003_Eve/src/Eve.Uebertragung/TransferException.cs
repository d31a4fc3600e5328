/*
 * The serializable base exception for transfer errors, derived from EveException. Each constructor
 * forwards to the base, and the protected one serves deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Eve.Uebertragung
{
    using Exception = System.Exception;
    [Serializable]
    public class TransferException : EveException
    {
        public TransferException() { }
        public TransferException(string message) : base(message) { }
        [SecuritySafeCritical]
        protected TransferException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public TransferException(string message, Exception innerException) : base(message, innerException) { }
    }
}
