using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ExtraStandard;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Der Kommunikationsserver hat mit einem eXTra-Fehler geantwortet.
    /// </summary>
    [Serializable]
    public class ExtraProtocolException : TransferProtocolException
    {
        public ExtraProtocolException(IReadOnlyCollection<ExtraFlag> flags)
            : base(TransferUtilities.GetMessage(flags ?? new ExtraFlag[0]))
        {
            Flags = flags ?? new ExtraFlag[0];
        }

        protected ExtraProtocolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Flags = new ExtraFlag[0];
        }

        /// <summary>
        /// Die Meldungen des Kommunikationsservers.
        /// </summary>
        public IReadOnlyCollection<ExtraFlag> Flags { get; private set; }
    }
}
