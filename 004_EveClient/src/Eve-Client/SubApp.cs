/*
 * Starts the module either inside a host Application through AppMain or as a standalone process
 * through the constructor. It keeps one SubApp instance and turns command-line switches into
 * AppActions. A standalone start with no local service host forwards those actions to the running
 * instance over a named pipe and shuts down. Otherwise it shows the splash, chains its own TLS
 * server-certificate check, and, when standalone, sets the WPF language and FastReport. Run admits
 * the main window only with valid sender data. It creates the window on its own STA thread or
 * reuses the existing one, and the static _mainWindow is guarded by a lock on typeof(SubApp).
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows;
using Quanedex.Common;
using Quanedex.Entities;
using Quanedex.Lohn.Common.Legacy;
using Mono.Options;
using log4net;
using NHibernate.Linq;

namespace QUANEDEX.Olump
{
	public class SubApp
	{
		static ILog _Logger = LogManager.GetLogger(App.LogRepositoryName, typeof(SubApp));

		public SplashScreen SplashScreen { get; private set; }
		private Application ParentApp { get; set; }
		private string[] AppArgs { get; set; }
		internal bool IsStandAloneApp { get; set; }

		static MainWindow _mainWindow;
		static RemoteCertificateValidationCallback _oldCallback;
		internal static SubApp Instance { get; private set; }
		
		private AppActions Actions { get; set; }

		/// <summary>
		/// The first call builds the instance in embedded mode, so Init skips forwarding, WPF and
		/// FastReport setup and local actions. Later calls only re-parse the new arguments before
		/// Run.
		/// </summary>
		public static void AppMain(Application parentApp, string[] args)
		{
			InitLog();
			_Logger = LogManager.GetLogger(App.LogRepositoryName, typeof(SubApp));
			if (Instance == null)
			{
				Instance = new SubApp(parentApp, args, false);
			}
			else
			{
				Instance.AppArgs = args;
				Instance.Actions = Instance.ProcessArguments(Instance.AppArgs);
			}

			Instance.Run();
		}

		/// <summary>
		/// The window lives on the thread created in Run, so closing goes through its Dispatcher.
		/// The lock keeps this from interleaving with Run creating a window.
		/// </summary>
		public static void AppExit()
		{
			lock (typeof(SubApp))
			{
				if (MainWindow != null)
				{
					MainWindow.Dispatcher.Invoke(
						() => {
							MainWindow.Close();
						}
					);

					_mainWindow = null;
				}
			}
		}

		public static MainWindow MainWindow => _mainWindow;

		public void Run()
		{
			// Sender data counts as valid only if it passes Absender.IsValid and exactly one
			// AbsenderOnlineversand row exists. With two rows, for example, the error box is
			// shown. Both queries need a session already bound to the current session context.
			bool abzugsDatenSindGueltig = false;
			AbsenderOnlineversand absender = Absender.GetAbsenderOnlineversandDaten(App.SessionFactory.GetCurrentSession());
			if (absender != null)
			{
				abzugsDatenSindGueltig = Absender.IsValid(absender) &&
				                         App.SessionFactory.GetCurrentSession()
					                         .Query<AbsenderOnlineversand>()
					                         .Count() == 1;
			}
			if (abzugsDatenSindGueltig)
			{
				lock (typeof(SubApp))
				{
					var mainWindow = MainWindow;
					if (mainWindow == null)
					{
						// The event lets Run return once the window is about to be shown modally
						// or the embedded actions have finished. Meanwhile ShowDialog keeps the
						// new thread busy.
						var ev = new ManualResetEvent(false);
						var t = new Thread(
							() => {
							_mainWindow = new MainWindow();
							if (!IsStandAloneApp)
							{
								EmbeddedProcessArguments(_mainWindow, Actions);
							}

							// Embedded with the close switch, the window is never shown: the
							// actions run, then _mainWindow is cleared.
							if (IsStandAloneApp || !Actions.shutdownAfterFinished)
							{
								ev.Set();
								_mainWindow.ShowDialog();
								_mainWindow = null;
							}
							else
							{
								_mainWindow = null;
								ev.Set();
							}
						}
						);
						// WPF windows need a single-threaded apartment thread.
						t.TrySetApartmentState(ApartmentState.STA);
						t.Start();
						ev.WaitOne();
					}
					else
					{
						// An existing window belongs to another thread, so activation, the data
						// reload and the new actions run through its Dispatcher.
						mainWindow.Dispatcher.Invoke(
							() => {
							mainWindow.Activate();
							mainWindow.LoadMeldeDaten();
							mainWindow.ReloadData();
							if (!IsStandAloneApp)
							{
								EmbeddedProcessArguments(mainWindow, Actions);
							}
						}
						);
					}
				}
			}
			else
			{
				MessageBox.Show("Es existiert zur Zeit kein Absender für den Online-Versand mit plausiblen Daten. Das Öffnen von Olümp ist ohne plausible Absenderdaten nicht möglich! Prüfen Sie bitte den Absender-Onlineversand im Lohnabzug.",
					"Lohnabzug",
					MessageBoxButton.OK,
					MessageBoxImage.Error);
			}
		}

		public SubApp(Application parentApp, string[] args, bool isStandAloneApp)
		{
			Instance = this;
			ParentApp = parentApp;
			// A host without a main window gets an AppWindow.
			if (Application.Current.MainWindow == null)
			{
				Application.Current.MainWindow = new AppWindow();
			}
			AppArgs = args;
			IsStandAloneApp = isStandAloneApp;
			SplashScreen = new SplashScreen(Assembly.GetExecutingAssembly(), "splashscreen.png");
			Init();
		}

		void Init()
		{
			Actions = ProcessArguments(AppArgs);
			if (IsStandAloneApp && App.EveClientServiceHost == null)
			{
				// Up to three attempts are made, 500 ms apart. Attempts 0 and 1 sleep after
				// failing, and attempt 2 warns. In every case this process then shuts down.
				for (int i = 0; i != 3; i++)
				{
					try
					{
						using (var client = new EveClientService.EveClientClient("NetNamedPipeBinding_IEveClient", App.EveClientServiceHostAddress))
						{
							client.ShowApplication();
							RemoteProcessArguments(client, Actions);
							break;
						}
					}
					catch
					{
						if (i == 2)
						{
							MessageBox.Show("Es konnte keine Verbindung zum laufenden Olümp aufgebaut werden. Bitte starten Sie Olümp neu und wiederholen Sie den Vorgang.",
								Properties.Resources.AppTitle,
								MessageBoxButton.OK,
								MessageBoxImage.Warning);
						}
						else
						{
							Thread.Sleep(500);
						}
					}
				}
				ParentApp.Shutdown();
				return;
			}
			// The splash appears only when the window will be shown, so the hide and close
			// switches both suppress it.
			if (!Actions.hideMainWindow && !Actions.shutdownAfterFinished)
			{
				SplashScreen.Show(true);
			}

			InitCertCheck();
			if (IsStandAloneApp)
			{
				InitWPF();
				InitFastReport();
			}

			if (IsStandAloneApp)
			{
				LocalProcessArguments(Actions);
			}
		}

		/// <summary>
		/// Switch -a sets both send and receive, and -l needs a value. Help prints the option
		/// descriptions and forces shutdownAfterFinished.
		/// </summary>
		AppActions ProcessArguments(string[] args)
		{
			var actions = new AppActions();
			var options = new OptionSet(){
					{ "?|help",   "Hilfe anzeigen",
					 x => actions.showHelp = x != null },
					{ "h|hide",   "Haupt-Fenster nicht anzeigen",
					 x => actions.hideMainWindow = true },
					{ "a|send-and-receive-all",  "Alles Senden und Empfangen",
					 x => actions.send = actions.receive = true },
					{ "c|close",  "Nach der Abarbeitung die Anwendung automatisch schließen",
					 x => actions.shutdownAfterFinished = true },
					{ "l|log=",  "Log-Datei-Name",
					 x => actions.logFileName = x },
			};

			options.Parse(args);
			if (actions.showHelp)
			{
				var textWriter = new StringWriter();
				options.WriteOptionDescriptions(textWriter);
				MessageBox.Show(textWriter.ToString(),
						Properties.Resources.AppTitle,
						MessageBoxButton.OK,
						MessageBoxImage.Information);
				actions.shutdownAfterFinished = true;
			}
			return actions;
		}

		bool RemoteProcessArguments(EveClientService.EveClientClient eveClient, AppActions actions)
		{
			if (!string.IsNullOrEmpty(actions.logFileName))
			{
				// Any log file from an earlier run is removed first, so the log covers this run
				// only.
				File.Delete(actions.logFileName);
			}
			if (actions.send)
			{
				var sendOptions = new EveClientService.SendOptions()
				{
					LogFileName = actions.logFileName
				};
				eveClient.SendAll(sendOptions);
			}
			if (actions.receive)
			{
				var receiveOptions = new EveClientService.ReceiveOptions()
				{
					LogFileName = actions.logFileName
				};
				eveClient.ReceiveAll(receiveOptions);
			}
			if (actions.shutdownAfterFinished)
			{
				return false;
			}
			return true;
		}

		bool EmbeddedProcessArguments(MainWindow mainWindow, AppActions actions)
		{
			if (!string.IsNullOrEmpty(actions.logFileName))
			{
				File.Delete(actions.logFileName);
			}
			if (actions.send)
			{
				var sendOptions = new Services.SendOptions
				{
					LogFileName = actions.logFileName
				};
				mainWindow.SendAll(sendOptions);
			}
			if (actions.receive)
			{
				var receiveOptions = new Services.ReceiveOptions
				{
					LogFileName = actions.logFileName
				};
				mainWindow.ReceiveAll(receiveOptions);
			}
			return true;
		}

		bool LocalProcessArguments(AppActions actions)
		{
			// A new MainWindow is created only when sending or receiving is requested. Otherwise
			// the host's window is used if it is a MainWindow, and when neither action is set the
			// possibly null window is never dereferenced.
			if (actions.send || actions.receive)
			{
				ParentApp.MainWindow = new MainWindow();
			}

			var mainWindow = ParentApp.MainWindow as MainWindow;
			if (mainWindow != null)
			{
				mainWindow.InitComponents();
			}

			if (!EmbeddedProcessArguments(mainWindow, actions))
			{
				return false;
			}

			if (actions.shutdownAfterFinished)
			{
				ParentApp.Shutdown();
				return false;
			}
			return true;
		}

		/// <summary>
		/// A server certificate passes if the previously installed callback accepts it. Otherwise
		/// it needs no SSL policy errors and a chain holding the trusted root that
		/// CertificateHelper supplies. A chain with a name mismatch but an accepting old callback
		/// therefore still passes.
		/// </summary>
		private static bool ValidateServerCerts(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (_oldCallback != null)
			{
				// Wenn die Callback-Methode, die als letztes mittels ServicePointManager.ServerCertificateValidationCallback gesetzt wurde, true zurück gibt, dann muss auch hier true zurück gegeben werden.
				if (_oldCallback(sender, certificate, chain, sslPolicyErrors))
				{
					return true;
				}
			}
			if (sslPolicyErrors != SslPolicyErrors.None)
			{
				return false;
			}
			if (!CertificateHelper.ContainsTrustedRoot(chain, CertificateHelper.ATOSOrigin))
			{
				return false;
			}
			return true;
		}

		void InitCertCheck()
		{

			// Muss das letzte Callback nicht beachtet werden, so kann folgende Zeile entfernt werden!
			_oldCallback = ServicePointManager.ServerCertificateValidationCallback;

			ServicePointManager.ServerCertificateValidationCallback = ValidateServerCerts;
		}

		private static void InitFastReport()
		{
			// Locale files are looked up in a Localization folder beside the executing assembly.
			FastReport.Utils.Res.LocaleFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Localization");
			FastReport.Utils.Res.LoadLocale(GetFastReportLocalizationFileName("German"));
			FastReport.Utils.Config.ReportSettings.ShowProgress = false;
			FastReport.Utils.Config.UseOffice2007Form = false;
			FastReport.Utils.Config.DesignerSettings.ShowInTaskbar = true;
			FastReport.Utils.Config.DesignerSettings.Icon = Properties.Resources.Quanedex;
			FastReport.Utils.Config.PreviewSettings.Icon = Properties.Resources.Quanedex;

			App.ReducePreviewButtons();
		}

		private static string GetFastReportLocalizationFileName(string name)
		{
			return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Localization", $@"{name}.frl");
		}

		private static void InitWPF()
		{
			try
			{
				_Logger.Debug("Initializing WPF language");
				// Overriding the default Language makes WPF bindings format with the current
				// culture. Any exception, such as a second override for the same type, is ignored.
				FrameworkElement.LanguageProperty.OverrideMetadata(
					typeof(FrameworkElement),
					new FrameworkPropertyMetadata(
						System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
			}
			catch
			{
			}
		}

		internal static void InitLog()
		{
			// Reads the log4net configuration from the application's configuration file.
			log4net.Config.XmlConfigurator.Configure();
		}

		class AppActions
		{
			public bool showHelp;
			public bool send;
			public bool receive;
			/// <summary>
			/// Set by the close switch and by help.
			/// </summary>
			public bool shutdownAfterFinished;
			public bool hideMainWindow;
			public string logFileName;
		}
	}
}
