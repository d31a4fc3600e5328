namespace Quanedex.Common.Update.Scheduler
{
    /// <summary>
    /// Die Einstellungen der Update- und Neuigkeiten-Suche, im Einstellungsspeicher.
    /// </summary>
    public class UpdateTaskConfig
    {
        private string _saved;

        public bool UseTaskScheduler { get; set; } = true;

        public CheckInterval UpdateCheckInterval { get; set; } = CheckInterval.Daily;

        public CheckInterval InfoCheckInterval { get; set; } = CheckInterval.Daily;

        public int ConnectionTimeout { get; set; } = 30;

        /// <summary>
        /// Ob sich die Einstellungen seit dem Laden oder Speichern geändert haben.
        /// </summary>
        public bool IsChanged => _saved != ToString();

        public void Load()
        {
            UseTaskScheduler = DConfiguration.Get("Update" + nameof(UseTaskScheduler), UseTaskScheduler);
            UpdateCheckInterval = DConfiguration.Get("Update" + nameof(UpdateCheckInterval), UpdateCheckInterval);
            InfoCheckInterval = DConfiguration.Get("Update" + nameof(InfoCheckInterval), InfoCheckInterval);
            ConnectionTimeout = DConfiguration.Get("Update" + nameof(ConnectionTimeout), ConnectionTimeout);
            _saved = ToString();
        }

        public void Save()
        {
            DConfigurationDb.SetValue("Update" + nameof(UseTaskScheduler), UseTaskScheduler.ToString());
            DConfigurationDb.SetValue("Update" + nameof(UpdateCheckInterval), UpdateCheckInterval.ToString());
            DConfigurationDb.SetValue("Update" + nameof(InfoCheckInterval), InfoCheckInterval.ToString());
            DConfigurationDb.SetValue("Update" + nameof(ConnectionTimeout), ConnectionTimeout.ToString());
            _saved = ToString();
        }

        public override string ToString()
        {
            return $"{UseTaskScheduler};{UpdateCheckInterval};{InfoCheckInterval};{ConnectionTimeout}";
        }
    }
}
