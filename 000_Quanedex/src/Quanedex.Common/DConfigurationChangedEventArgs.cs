using System;
using Settings = Quanedex.Common.Entities.Settings;

namespace Quanedex.Common
{
    /// <summary>
    /// Ein Eintrag des Einstellungsspeichers wurde geändert (<see cref="DConfiguration.ConfigurationChanged"/>).
    /// </summary>
    public class DConfigurationChangedEventArgs : EventArgs
    {
        public DConfigurationChangedEventArgs(Settings settings, object newValue)
        {
            Settings = settings;
            NewValue = newValue;
        }

        /// <summary>
        /// Der geänderte Eintrag.
        /// </summary>
        public Settings Settings { get; }

        /// <summary>
        /// Der neue Wert.
        /// </summary>
        public object NewValue { get; }
    }
}
