using System;
using System.Threading;
using System.Threading.Tasks;
using Eve.BackgroundTasks;
using log4net;
using TaskDialogInterop;

namespace QUANEDEX.Olump.AppTasks
{
    /// <summary>
    /// Holt beim Start alle Rückmeldungen, Verarbeitungsbestätigungen und Quittierungen der Kommunikationsserver ab
    /// (die Hintergrundaufgabe <see cref="FetchAllResponses"/> der Eve-Bibliothek).
    /// </summary>
    public class FetchAllGkvResponses : IAppTask
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FetchAllGkvResponses));

        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public Task Task { get; private set; }

        public void Start(IActiveTaskDialog dialog)
        {
            dialog.SetProgressBarMarquee(true, 30);
            var fetchAll = new FetchAllResponses();
            var token = _cancellation.Token;
            Task = Task.Run(() =>
            {
                try
                {
                    fetchAll.Run(token);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            });
        }

        public void ShowProgress(IActiveTaskDialog dialog)
        {
            dialog.SetProgressBarMarquee(true, 30);
        }

        public void Cancel()
        {
            _cancellation.Cancel();
        }
    }
}
