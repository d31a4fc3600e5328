using System;
using System.Windows;
using QUANEDEX.Olump;
using NHibernate;
using NHibernate.Context;
using log4net;

namespace QUANEDEX.Olump
{
	// ReSharper disable once InconsistentNaming
	class DbAction : IDisposable
	{
		static ILog _Logger = LogManager.GetLogger(typeof(DbAction));
		private bool _hasBind;

		public DbAction()
		{
			_hasBind = CurrentSessionContext.HasBind(App.SessionFactory);
			if (!_hasBind)
			{
				// Nach dem Aufruf von App.SessionFactory wird versucht, eine Datenberbindung aufzubauen.
				// Kommt diese nicht zustande, so wird die Fehlermeldung weit nach oben weitergeleitet.

				// Für den Fall, dass die Datenbankverbindung (noch) nicht aufgebaut werden kann,
				// wird die ganze Sache in eine Schleife verpackt, mit der es möglich ist, den Vorgang
				// zu wiederholen.

				bool wiederholen;
				do
				{
					wiederholen = false;
					try
					{
						Session = App.SessionFactory.OpenSession();
						Transaction = Session.BeginTransaction();
						IsNewSession = true;
					}
					catch (Exception ex)
					{
						_Logger.Error(ex.Message, ex);
						
						Session?.Dispose();
						var result = MessageBox.Show(SubApp.MainWindow,
							"Es konnte keine Verbindung zur Datenbank aufgenommen werden." +
							"\nDieses Problem kann auftreten, wenn die Datenbank zwischenzeitlich gelöscht wurde." +
							"\nVerbindungsaufbau zur Datenbank wiederholen?" +
							"\nWenn Sie \"Nein\" wählen, wird die aktuelle Aktion abgebrochen!",
							Properties.Resources.AppTitle,
							MessageBoxButton.YesNo, MessageBoxImage.Hand, MessageBoxResult.Yes);
						if (result == MessageBoxResult.Yes)
						{
							wiederholen = true;
						}
						else
						{
							throw;
						}
					}
				} while (wiederholen);

				CurrentSessionContext.Bind(Session);
				return;
			}

			Session = App.SessionFactory.GetCurrentSession();
			Transaction = Session.Transaction;
		}

		public ISession Session { get; private set; }
		public ITransaction Transaction { get; private set; }
		public bool IsNewSession { get; private set; }

		public void Dispose()
		{
			if (!_hasBind && Session != null)
			{
				Transaction.Dispose();
				CurrentSessionContext.Unbind(App.SessionFactory);
				Session.Dispose();
			}
		}
	}
}
