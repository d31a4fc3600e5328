/*
 * Carries the items whose protocol is shown and the name of an output file.
 */
using System.Collections.Generic;

namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandShowProtocol : IEveDataCommand
    {
        public IEnumerable<object> DataItems { get; set; }
        public string OutputFileName { get; set; }
    }
}
