/*
 * Gathers the result of a receive query: whether receiving may proceed, the question text, an info
 * text, the items and a success message.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandQueryReceiveInformation : IEveDataCommand
    {
        public EveDataCommandQueryReceiveInformation() : base()
        {
            // {0} takes the number of items, so a count of 5 reads "Es wurden 5 Datensätze
            // erfolgreich empfangen."
            SuccessMessage = "Es wurden {0} Datensätze erfolgreich empfangen.";
        }

        public bool CanReceive { get; set; }
        public string QueryMessage { get; set; }
        public FlowDocument InfoText { get; set; }
        public string SuccessMessage { get; set; }
        public IEnumerable<object> DataItems { get; set; }
    }
}
