/*
 * Holds the items to delete together with the delete-query information object that goes with them.
 */
using System.Collections.Generic;

namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandDelete : IEveDataCommand
    {
        public EveDataCommandQueryDeleteInformation Info { get; set; }
        public IEnumerable<object> DataItems { get; set; }
    }
}
