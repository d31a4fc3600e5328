// Stand-in for Portable.Licensing's LicenseType and LicenseAttributes (the name/value lists of a licence).
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Portable.Licensing
{
    public enum LicenseType
    {
        Trial,
        Standard,
    }

    /// <summary>Read-only view of a licence element's children of the form &lt;Item name="key"&gt;value&lt;/Item&gt;.</summary>
    public sealed class LicenseAttributes
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.Ordinal);

        internal LicenseAttributes(XElement container, string itemName)
        {
            if (container == null) return;
            foreach (var item in container.Elements(itemName))
            {
                var key = (string)item.Attribute("name");
                if (key != null) _values[key] = item.Value;
            }
        }

        /// <summary>The value for <paramref name="key"/>, or null when the licence does not have it.</summary>
        public string Get(string key) => key != null && _values.TryGetValue(key, out var value) ? value : null;

        public bool Contains(string key) => key != null && _values.ContainsKey(key);

        public IDictionary<string, string> GetAll() => new Dictionary<string, string>(_values, StringComparer.Ordinal);
    }
}
