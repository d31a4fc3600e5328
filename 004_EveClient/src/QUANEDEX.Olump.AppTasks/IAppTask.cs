using System.Threading.Tasks;
using TaskDialogInterop;

namespace QUANEDEX.Olump.AppTasks
{
    /// <summary>
    /// Eine Aufgabe, die das Programm in einem Fortschrittsdialog ausführt (<see cref="MainWindow"/>): der Dialog
    /// startet sie, zeigt ihren Fortschritt, bis sie beendet ist, und kann sie abbrechen.
    /// </summary>
    public interface IAppTask
    {
        /// <summary>
        /// Die laufende Aufgabe; null, solange sie nicht gestartet ist oder wenn nichts zu tun war.
        /// </summary>
        Task Task { get; }

        void Start(IActiveTaskDialog dialog);

        void ShowProgress(IActiveTaskDialog dialog);

        void Cancel();
    }
}
