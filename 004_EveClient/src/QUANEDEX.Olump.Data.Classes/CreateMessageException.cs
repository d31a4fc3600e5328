using System;
using System.Collections.Generic;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes
{
    /// <summary>
    /// Die Druckdaten eines Meldesatzes konnten nicht erstellt werden.
    /// </summary>
    public class CreateMessageException : Exception
    {
        public CreateMessageException(string message, IReadOnlyCollection<IDatensatz> datensaetze, Exception innerException = null)
            : base(message, innerException)
        {
            Datensaetze = datensaetze;
        }

        /// <summary>
        /// Die Datensätze, für die keine Druckdaten erstellt werden konnten.
        /// </summary>
        public IReadOnlyCollection<IDatensatz> Datensaetze { get; }
    }
}
