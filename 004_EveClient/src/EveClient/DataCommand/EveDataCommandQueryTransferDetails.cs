/*
 * Wraps one data item with a success flag and a flow-document text describing its transfer
 * details.
 */
using System.Windows.Documents;

namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandQueryTransferDetails : IEveDataCommand
    {
        public EveDataCommandQueryTransferDetails(object dataItem)
        {
            DataItem = dataItem;
        }

        /// <summary>
        /// The private setter leaves the constructor as the only place that assigns the item.
        /// </summary>
        public object DataItem { get; private set; }
        public bool Success { get; set; }
        public FlowDocument InfoText { get; set; }
    }
}
