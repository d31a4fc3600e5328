using System.Threading;
using NLog;

namespace Quanedex.Global.TaskScheduler
{
    /// <summary>
    /// Eine Aufgabe, die das Programm im Hintergrund ausführt (z. B. das Abholen von Rückmeldungen).
    /// </summary>
    public abstract class BackgroundTask
    {
        protected BackgroundTask(string name)
        {
            Name = name;
            Log = LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Die Bezeichnung der Aufgabe für Anzeige und Protokoll.
        /// </summary>
        public string Name { get; }

        protected Logger Log { get; }

        /// <summary>
        /// Meldet, dass die laufende Ausführung abgebrochen werden soll.
        /// </summary>
        protected CancellationToken Token { get; private set; }

        public abstract void Execute();

        /// <summary>
        /// Führt die Aufgabe aus; über <paramref name="token"/> lässt sie sich abbrechen.
        /// </summary>
        public void Run(CancellationToken token)
        {
            Token = token;
            Log.Info("Hintergrundaufgabe \"{0}\" gestartet", Name);
            try
            {
                Execute();
                Log.Info("Hintergrundaufgabe \"{0}\" beendet", Name);
            }
            finally
            {
                Token = CancellationToken.None;
            }
        }
    }
}
