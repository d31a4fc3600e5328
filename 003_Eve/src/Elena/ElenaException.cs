/*
 * Adds a Description string to EveException and keeps it through serialization. GetObjectData
 * writes it under the key "Description" after the base data, and the protected serialization
 * constructor reads that same key back, so the two key strings must stay equal.
 */
using System;

namespace Eve.Exception.Elena
{
    [Serializable]
    public class ElenaException : EveException
    {
        public ElenaException(string message, string description) : base(message)
        {
            Description = description;
        }

        public ElenaException(string message, string description, System.Exception inner) : base(message, inner)
        {
            Description = description;
        }

        protected ElenaException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            Description = info.GetString("Description");
        }
        

        /// <summary>
        /// Only the constructors assign it, so it does not change once the exception exists.
        /// </summary>
        public string Description { get; private set; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Description", Description);
        }
    }
}
