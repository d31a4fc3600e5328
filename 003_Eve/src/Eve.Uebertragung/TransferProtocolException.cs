/*
 * Another TransferException subtype with no added members. It exists as a separate type so catch
 * blocks can tell it apart, and every constructor simply forwards to TransferException.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Eve.Uebertragung
{
    using Exception = System.Exception;
    public class TransferProtocolException : TransferException
    {
        public TransferProtocolException() { }
        public TransferProtocolException(string message) : base(message) { }
        [SecuritySafeCritical]
        protected TransferProtocolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public TransferProtocolException(string message, Exception innerException) : base(message, innerException) { }
    }
}
