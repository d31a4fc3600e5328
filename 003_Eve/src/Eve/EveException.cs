using System;
using System.Runtime.Serialization;

namespace Eve
{
    /// <summary>
    /// Basisklasse der Ausnahmen von Eve.
    /// </summary>
    [Serializable]
    public class EveException : System.Exception
    {
        public EveException()
        {
        }

        public EveException(string message)
            : base(message)
        {
        }

        public EveException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected EveException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
