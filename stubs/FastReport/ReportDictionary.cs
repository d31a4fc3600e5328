// Stand-in for the FastReport renderer (plain stand-in): the data registered with a report, by name.
using System.Collections;
using System.Collections.Generic;

namespace FastReport
{
    public class ReportDictionary
    {
        private readonly Dictionary<string, IEnumerable> _registered = new Dictionary<string, IEnumerable>();

        /// <summary>The names of the data sources the report is connected to; registering data connects it.</summary>
        public List<string> DataSources { get; } = new List<string>();

        internal void RegisterData(IEnumerable data, string name)
        {
            _registered[name] = data;
            if (!DataSources.Contains(name))
            {
                DataSources.Add(name);
            }
        }

        internal IEnumerable Find(string name)
        {
            return DataSources.Contains(name) && _registered.TryGetValue(name, out var data) ? data : null;
        }

        public void ClearRegisteredData()
        {
            _registered.Clear();
            DataSources.Clear();
        }
    }
}
