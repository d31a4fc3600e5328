using System;
using System.Linq;
using System.Windows;

namespace QUANEDEX.Olump.Services
{
    /// <summary>
    /// Der Dienst, über den ein zweiter Start des Programms dem laufenden seine Aufgaben übergibt
    /// (<see cref="App.InitService"/>): er führt sie im Hauptfenster des laufenden Programms aus.
    /// </summary>
    public class EveClient : IEveClient
    {
        public void ShowApplication()
        {
            OnMainWindow(mainWindow =>
            {
                if (mainWindow.WindowState == WindowState.Minimized)
                {
                    mainWindow.WindowState = WindowState.Normal;
                }

                mainWindow.Activate();
            });
        }

        public void SendAll(SendOptions options)
        {
            OnMainWindow(mainWindow => mainWindow.SendAll(options));
        }

        public void ReceiveAll(ReceiveOptions options)
        {
            OnMainWindow(mainWindow => mainWindow.ReceiveAll(options));
        }

        private static void OnMainWindow(Action<MainWindow> action)
        {
            // Eingebettet läuft das Hauptfenster in seinem eigenen Thread, sonst in dem der Anwendung.
            var mainWindow = SubApp.MainWindow
                ?? Application.Current.Dispatcher.Invoke(() => Application.Current.Windows.OfType<MainWindow>().FirstOrDefault());
            mainWindow?.Dispatcher.Invoke(() => action(mainWindow));
        }
    }
}
