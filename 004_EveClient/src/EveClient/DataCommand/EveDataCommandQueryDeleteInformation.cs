/*
 * Gathers the result of a delete query: the items, whether deletion may proceed, the question
 * text, a flow-document info text and the message shown on success.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandQueryDeleteInformation : IEveDataCommand
    {
        public EveDataCommandQueryDeleteInformation() : base()
        {
            // The composite format slot {0} takes a count, so string.Format with 3 yields "Es
            // wurden 3 Datensätze erfolgreich gelöscht."
            SuccessMessage = "Es wurden {0} Datensätze erfolgreich gelöscht.";
        }

        public IList<object> DataItems { get; set; }
        public bool IsOutgoing { get; set; }
        public bool? IsAllSelected { get; set; }
        public bool CanDelete { get; set; }
        public string QueryMessage { get; set; }
        public FlowDocument InfoText { get; set; }
        public string SuccessMessage { get; set; }
    }
}
