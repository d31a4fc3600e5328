/*
 * Holds the result of an Ixvalio import: an import status together with the read-only collection
 * of FirmaMeldungGKV message elements.
 */
using System.Collections.Generic;
using Quanedex.Entities;

namespace Eve.MeldeDaten.Import
{
    public class IxvalioImportResult
    {
        public IxvalioImportResult(ImportStatus status, IReadOnlyCollection<FirmaMeldungGKV> messageElements)
        {
            Status = status;
            MessageElements = messageElements;
        }

        public ImportStatus Status { get; }
        public IReadOnlyCollection<FirmaMeldungGKV> MessageElements { get; }
    }
}
