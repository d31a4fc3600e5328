/*
 * Exception type with the four usual constructors, each passing its arguments unchanged to
 * EveException and adding no state of its own.
 */
using System;

namespace Eve.Exception
{
    [Serializable]
    public class XmlApplicationException : EveException
    {
        public XmlApplicationException() { }
        public XmlApplicationException(string message) : base(message) { }
        public XmlApplicationException(string message, System.Exception inner) : base(message, inner) { }
        protected XmlApplicationException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
