/*
 * A TransferException subtype that adds no members. Its constructors forward to the base, so catch
 * blocks can single out this type.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Eve.Uebertragung
{
    using Exception = System.Exception;
    public class TransferContentException : TransferException
    {
        public TransferContentException() { }
        public TransferContentException(string message) : base(message) { }
        [SecuritySafeCritical]
        protected TransferContentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public TransferContentException(string message, Exception innerException) : base(message, innerException) { }
    }
}
