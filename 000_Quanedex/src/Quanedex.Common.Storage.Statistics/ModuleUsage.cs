using System;
using System.Collections.Generic;

namespace Quanedex.Common.Storage.Statistics
{
    /// <summary>
    /// Eine aufgenommene Nutzung einer Funktion eines Moduls (<see cref="StatisticsClient"/>).
    /// </summary>
    public sealed class ModuleUsage
    {
        public ModuleUsage(string module, string action, DateTime usedAt, IDictionary<string, object> properties)
        {
            Module = module;
            Action = action;
            UsedAt = usedAt;
            Properties = properties;
        }

        public string Module { get; }

        public string Action { get; }

        public DateTime UsedAt { get; }

        public IDictionary<string, object> Properties { get; }
    }
}
