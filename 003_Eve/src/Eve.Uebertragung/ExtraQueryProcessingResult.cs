/*
 * Holds the outcome of processing a query response: server feedback, transmissions, flags and the
 * response ID, all set by whoever builds it.
 */
using System;
using System.Collections.Generic;
using Quanedex.Entities;
using ExtraStandard;

namespace Eve.Uebertragung
{
    public class ExtraQueryProcessingResult
    {
        public IReadOnlyCollection<EveServerFeedback> AckRequests { get; set; }
        public IReadOnlyCollection<EveDatenSendung> Transfers { get; set; }
        public IReadOnlyCollection<ExtraFlag> Flags { get; set; }

        public string ResponseId { get; set; }
    }
}
