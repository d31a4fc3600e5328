using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.OSTC;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using Quanedex.Global.Information;
using Quanedex.Lohn.Common.Legacy;
using Quanedex.Oluemp.Dialogs;
using Eve;
using Eve.Crypt;
using Eve.Exception;
using Eve.Exception.Elena;
using FastReport;
using FastReport.Export.Pdf;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.OutlookBar;
using Infragistics.Windows.Ribbon;
using Microsoft.Win32;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using QUANEDEX.Olump.DataCommand;
using QUANEDEX.Olump.DataViews;
using QUANEDEX.Olump.Properties;
using QUANEDEX.Olump.Services;
using QUANEDEX.Olump.AppTasks;

namespace QUANEDEX.Olump
{
	public partial class MainWindow : XamRibbonWindow
	{
		/// <summary>
		/// Thrown by GetMoveableRecords when the user picks Cancel on a re-send prompt;
		/// PrepareForSendItems catches it, so the whole move is abandoned before any record is
		/// written.
		/// </summary>
		private class CannotMoveToOutgoingException : ApplicationException
		{
		}

		/// <summary>
		/// Outcome of processing one record during send, receive or delete; ShowProgressResult
		/// turns these into the summary text, and WriteLogFile turns them into log entries.
		/// </summary>
		private class RecordInfo
		{
			/// <summary>
			/// Explicit message; when it is null, Message falls back to the exception text.
			/// </summary>
			private string _message;

			/// <summary>
			/// An explicit message wins, then the exception's message, and an empty string when
			/// neither is set.
			/// </summary>
			public string Message
			{
				get
				{
					if (_message != null)
					{
						return _message;
					}
					if (Exception == null)
					{
						return string.Empty;
					}
					return Exception.Message;
				}
				set
				{
					_message = value;
				}
			}

			public object Record
			{
				get;
				private set;
			}

			public Exception Exception
			{
				get;
				private set;
			}

			public RecordStatus Status
			{
				get;
				private set;
			}

			public RecordSource Source
			{
				get;
				private set;
			}

			public RecordInfo(object record, RecordSource source, bool ignored)
			{
				Record = record;
				// Ignored maps to -1 and counts neither as success nor as error in
				// ShowProgressResult.
				Status = (ignored ? RecordStatus.Ignored : RecordStatus.Success);
				Source = source;
			}

			public RecordInfo(object record, RecordSource source, bool ignored, string message)
				: this(record, source, ignored)
			{
				_message = message;
			}

			public RecordInfo(object record, RecordSource source, Exception ex)
				: this(record, source, ignored: false)
			{
				Exception = ex;
				// An exception derived from ApplicationException is an ordinary Error and is
				// listed in the summary text; any other exception, for example an
				// InvalidOperationException, is a FatalError, which ShowProgressResult shows in an
				// ErrorDialog instead.
				Status = ((!(ex is ApplicationException)) ? RecordStatus.FatalError : RecordStatus.Error);
			}

			public RecordInfo(object record, RecordSource source, Exception ex, string errorMessage)
				: this(record, source, ex)
			{
				_message = errorMessage;
			}
		}

		/// <summary>
		/// Result of GetCertRemainingMessageType; CheckCertificates only shows a message for
		/// Expired, UpdateRequired and RequestAnswerRequired.
		/// </summary>
		private enum RemainingCertTimeMessage
		{
			EnoughTime,
			UpdateRequired,
			UpdateRequested,
			RequestAnswerRequired,
			Expired
		}

		/// <summary>
		/// Written as an integer into the log's source attribute: Outgoing is 0 and Sent is 1.
		/// </summary>
		private enum RecordSource
		{
			Outgoing,
			Sent
		}

		/// <summary>
		/// Written as an integer into the log's status attribute: Ignored -1, Success 0, Error 1,
		/// FatalError 2.
		/// </summary>
		private enum RecordStatus
		{
			Ignored = -1,
			Success,
			Error,
			FatalError
		}

		/// <summary>
		/// Filled by AddDataView during InitComponents; while it is empty, InitComponents still has
		/// work to do and GetDataViewFor falls back to _moduleDataViews.
		/// </summary>
		private readonly List<IEveDataView> _dataViews = new List<IEveDataView>();

		/// <summary>
		/// Standalone view instances that GetDataViewFor uses before InitComponents has run, so
		/// SendAll and ReceiveAll can work without the ribbon being built.
		/// </summary>
		private readonly List<IEveDataView> _moduleDataViews = new List<IEveDataView>(new IEveDataView[7]
		{
			new EveDataViewAll(),
			new EveDataViewSv(),
			new EveDataViewAag(),
			new EveDataViewA1(),
			new EveDataViewRvBeaReg(),
			new EveDataViewElster(),
			new EveDataViewProtocols()
		});

		/// <summary>
		/// Maps a view's own ribbon tab to the view; xrMain_RibbonTabItemSelected uses it to limit
		/// the Outlook bar to that view.
		/// </summary>
		private readonly Dictionary<RibbonTabItem, IEveDataView> _dataViewForRibbon = new Dictionary<RibbonTabItem, IEveDataView>();

		/// <summary>
		/// Together with the next map, lets SetFilterForActiveGroup turn a checked radio button
		/// back into its view and filter.
		/// </summary>
		private readonly Dictionary<RadioButtonTool, IEveDataView> _dataViewForMenuButton = new Dictionary<RadioButtonTool, IEveDataView>();

		private readonly Dictionary<RadioButtonTool, EveDataViewGroupFilter> _dataViewFilterForMenuButton = new Dictionary<RadioButtonTool, EveDataViewGroupFilter>();

		/// <summary>
		/// App.Eve credentials as they were before TryStartWizard wrapped them; they are put back
		/// when the window closes.
		/// </summary>
		private ICredentials _oldCredentials;

		/// <summary>
		/// Makes the startup sequence in Window_ContentRendered run only once, although the event
		/// can fire again.
		/// </summary>
		private bool _firstContentRender = true;

		/// <summary>
		/// Set by KeyDown and cleared by KeyUp; when set, btnPreview_Click opens the report
		/// designer instead of the preview.
		/// </summary>
		private bool _shiftPressed;

		/// <summary>
		/// When true, FilterChecked also selects the chosen view's ribbon tab; when false, the
		/// current tab stays selected.
		/// </summary>
		private bool _switchToContextRibbon;

		/// <summary>
		/// Set by FilterChecked right before it changes the tab itself, so the tab-selected handler
		/// skips rebuilding the Outlook bar; that handler resets it in its finally block.
		/// </summary>
		private bool _ribbonTabChangedByMenu;

		/// <summary>
		/// View whose ActiveFilter is shown in gridContent; the ribbon button handlers act on its
		/// selection. It stays null until a filter is chosen.
		/// </summary>
		private IEveDataView _activeDataView;

		/// <summary>
		/// Filters whose buttons sit in the selected Outlook group, mapped to their views;
		/// UpdateVisibleGroupFilterCaptions walks them after each data reload.
		/// </summary>
		private Dictionary<EveDataViewGroupFilter, IEveDataView> _visibleGroupFilters = new Dictionary<EveDataViewGroupFilter, IEveDataView>();

		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MainWindow));

		/// <summary>
		/// True while at least one send or receive is running. The level is raised once by
		/// SendItems or ReceiveItems and once more by the worker thread in ProgressStarted, so it
		/// is 2 while records are processed.
		/// </summary>
		public bool UseElsterFromOluemp
		{
			get
			{
				return UseElsterFromOluempLevel > 0;
			}
		}

		public int UseElsterFromOluempLevel
		{
			get;
			set;
		}

		/// <summary>
		/// Opens its own session and loads the Mandant for DOffice.MandantId; the result is true
		/// when that Mandant has an Absender.
		/// </summary>
		public bool HasOfficeImportFile
		{
			get
			{
				using (ISession session = DatabaseHelper.SessionFactory.OpenSession())
				{
					return session.Load<Mandant>(DOffice.MandantId).Absender != null;
				}
			}
		}

		/// <summary>
		/// True when no EveSettings row exists yet; TryStartWizard then forces the settings wizard.
		/// </summary>
		private bool IsFirstApplicationRun
		{
			get
			{
				using (DbAction dbAction = new DbAction())
				{
					return dbAction.Session.Query<EveSettings>().OrderBy((EveSettings x) => x.EveSettingsId).FirstOrDefault() == null;
				}
			}
		}

		public MainWindow()
		{
			// Gives each all-records view in the module list that same list, so a view returned by
			// GetDataViewFor before InitComponents still knows its sibling views.
			foreach (EveDataViewAll item in _moduleDataViews.OfType<EveDataViewAll>())
			{
				item.DataViews = _moduleDataViews;
			}
			InitializeComponent();
		}

		internal void InitComponents()
		{
			// A second call is a no-op once views are registered.
			if (_dataViews.Count != 0)
			{
				return;
			}
			txtDataFolder.Text = DatabaseHelper.DatabaseName;
			LoadMeldeDaten();
			// The all-records view is bound to the ribbon's existing first tab, while the other
			// views bring their own tabs through AddDataView. The registration order is the order
			// in which GetDataViewFor searches.
			EveDataViewAll eveDataViewAll = new EveDataViewAll(xrMain.Tabs[0]);
			AddDataView(eveDataViewAll);
			AddDataView(new EveDataViewSv());
			AddDataView(new EveDataViewAag());
			AddDataView(new EveDataViewA1());
			AddDataView(new EveDataViewRvBeaReg());
			AddDataView(new EveDataViewElster());
			AddDataView(new EveDataViewProtocols());
			// Set only after every view is added, so the all-records view sees the complete list.
			eveDataViewAll.DataViews = _dataViews;
			xrMain.IsMinimized = false;
			// A missing key defaults to "false"; the value must be a valid XML boolean such as
			// "true" or "1". A failing fix is only logged, so CheckCertificates still runs.
			if (XmlConvert.ToBoolean(ConfigurationManager.AppSettings["fix-certificates-on-first-load"] ?? "false"))
			{
				try
				{
					FixCertificates();
				}
				catch (Exception ex)
				{
					_log.Error(ex.Message, ex);
				}
			}
			CheckCertificates();
		}

		/// <summary>
		/// Reloads the records held by App.Eve, then refreshes the visible filters through their
		/// LoadData delegates.
		/// </summary>
		internal void LoadMeldeDaten()
		{
			App.Eve.LoadMeldeDaten();
			UpdateVisibleGroupFilterCaptions();
		}

		/// <summary>
		/// Does nothing before a view is active; otherwise it re-shows the view control, which
		/// reloads its data, and recomputes the ribbon buttons for the current selection.
		/// </summary>
		internal void ReloadData()
		{
			if (_activeDataView != null)
			{
				ShowViewControl();
				UpdateRibbonButtons(xrMain.SelectedTab, _activeDataView, _activeDataView.ActiveFilter);
			}
		}

		/// <summary>
		/// Receives answers for every sent record of the all-records view without asking the user.
		/// It writes the results to options.LogFileName when one is set, and otherwise shows the
		/// usual result message.
		/// </summary>
		internal void ReceiveAll(ReceiveOptions options)
		{
			List<RecordInfo> list = new List<RecordInfo>();
			EveDataViewAll dataViewFor = GetDataViewFor<EveDataViewAll>();
			EveDataViewGroupFilter activeFilter = dataViewFor.ActiveFilter;
			try
			{
				// Switches to the view's second group filter; Skip(1).First() throws if the view
				// has fewer than two filters.
				dataViewFor.ActiveFilter = dataViewFor.GroupFilters.Skip(1).First();
				dataViewFor.Execute(new EveDataCommandLoadData());
				// Blocks until the dispatcher has worked through everything queued above idle
				// priority, so the freshly loaded data has reached the grid before
				// GetSelectedItems reads it.
				base.Dispatcher.Invoke(delegate
				{
				}, DispatcherPriority.ApplicationIdle);
				// Only records whose transfer status is Gesendet can have answers waiting.
				IEnumerable<EveMeldeDaten> sentItems = from x in dataViewFor.GetSelectedItems().OfType<EveMeldeDaten>()
					where x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet
					select x;
				List<object> list2 = new List<object>();
				// Each record is queried on its own, in DateiNummer order. Records that cannot be
				// received become Ignored entries ("receiving is not supported for this record"),
				// and these only appear in the log file output.
				foreach (EveMeldeDaten item in sentItems.OrderBy((EveMeldeDaten x) => x.DateiNummer))
				{
					EveDataCommandQueryReceiveInformation eveDataCommandQueryReceiveInformation;
					EveDataCommandQueryReceiveInformation eveDataCommandQueryReceiveInformation2 = (eveDataCommandQueryReceiveInformation = new EveDataCommandQueryReceiveInformation
					{
						DataItems = new object[1]
						{
							item
						}
					});
					dataViewFor.Execute(eveDataCommandQueryReceiveInformation2);
					if (eveDataCommandQueryReceiveInformation.CanReceive)
					{
						list2.Add(item);
					}
					else
					{
						list.Add(new RecordInfo(item, RecordSource.Sent, ignored: true, "Der Empfang wird für diesen Datensatz nicht unterstützt."));
					}
				}
				// A second query over the receivable records produces the info object that drives
				// the actual receive, including its SuccessMessage and progress text.
				EveDataCommandQueryReceiveInformation eveDataCommandQueryReceiveInformation3 = new EveDataCommandQueryReceiveInformation
				{
					DataItems = list2
				};
				dataViewFor.Execute(eveDataCommandQueryReceiveInformation3);
				List<RecordInfo> list3 = ReceiveItems(dataViewFor, eveDataCommandQueryReceiveInformation3);
				if (string.IsNullOrEmpty(options.LogFileName))
				{
					string successMessage = eveDataCommandQueryReceiveInformation3.SuccessMessage;
					// Ignored results here are records still waiting for an answer, and their
					// count becomes the hint text, for example 2 ignored records give the plural
					// "no responses yet" message.
					string missingReturnMessagesInfo = GetMissingReturnMessagesInfo(list3.Count((RecordInfo x) => x.Status == RecordStatus.Ignored));
					ShowProgressResult(successMessage, list3, missingReturnMessagesInfo);
				}
				else
				{
					// The log lists the records skipped up front before the results of the actual
					// receive.
					List<RecordInfo> list4 = new List<RecordInfo>();
					list4.AddRange(list);
					list4.AddRange(list3);
					WriteLogFile(list4, options.LogFileName);
				}
			}
			finally
			{
				// Restores the user's filter even when loading, querying or receiving throws.
				dataViewFor.ActiveFilter = activeFilter;
			}
		}

		/// <summary>
		/// Sends every item of the all-records view's first group filter without asking, following
		/// the same query-then-process flow as ReceiveAll; every query is made with IsOutgoing set.
		/// </summary>
		internal void SendAll(SendOptions options)
		{
			List<RecordInfo> list = new List<RecordInfo>();
			EveDataViewAll dataViewFor = GetDataViewFor<EveDataViewAll>();
			EveDataViewGroupFilter activeFilter = dataViewFor.ActiveFilter;
			try
			{
				dataViewFor.ActiveFilter = dataViewFor.GroupFilters.First();
				dataViewFor.Execute(new EveDataCommandLoadData());
				base.Dispatcher.Invoke(delegate
				{
				}, DispatcherPriority.ApplicationIdle);
				IEnumerable<EveMeldeDaten> items;
				items = dataViewFor.GetSelectedItems().OfType<EveMeldeDaten>();
				List<object> list2 = new List<object>();
				foreach (EveMeldeDaten item in items.OrderBy((EveMeldeDaten x) => x.DateiNummer))
				{
					EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation;
					EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation2 = (eveDataCommandQuerySendInformation = new EveDataCommandQuerySendInformation
					{
						DataItems = new object[1]
						{
							item
						},
						IsOutgoing = true
					});
					dataViewFor.Execute(eveDataCommandQuerySendInformation2);
					if (eveDataCommandQuerySendInformation.CanSend)
					{
						list2.Add(item);
					}
					else
					{
						// A record the view refuses to send is logged as Ignored with the message
						// that sending is not supported, and it is not processed further.
						list.Add(new RecordInfo(item, RecordSource.Sent, ignored: true, "Der Versand wird für diesen Datensatz nicht unterstützt."));
					}
				}
				EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation3 = new EveDataCommandQuerySendInformation
				{
					DataItems = list2,
					IsOutgoing = true
				};
				dataViewFor.Execute(eveDataCommandQuerySendInformation3);
				List<RecordInfo> list3 = SendItems(dataViewFor, eveDataCommandQuerySendInformation3);
				if (string.IsNullOrEmpty(options.LogFileName))
				{
					ShowProgressResult(eveDataCommandQuerySendInformation3.SuccessMessage, list3);
				}
				else
				{
					List<RecordInfo> list4 = new List<RecordInfo>();
					list4.AddRange(list);
					list4.AddRange(list3);
					WriteLogFile(list4, options.LogFileName);
				}
			}
			finally
			{
				dataViewFor.ActiveFilter = activeFilter;
			}
		}

		/// <summary>
		/// Returns an empty string for 0, which ShowProgressResult skips. For 1 it uses the
		/// singular sentence, and for any larger count the plural one, for example 3 gives "Für 3
		/// Datensätze liegen…", always followed by the request to retry later.
		/// </summary>
		private static string GetMissingReturnMessagesInfo(int unchangedRecordCount)
		{
			if (unchangedRecordCount == 0)
			{
				return string.Empty;
			}
			string format;
			if (unchangedRecordCount == 1)
			{
				format = "Für {0} Datensatz liegt noch keine Rückmeldung vor.";
			}
			else
			{
				format = "Für {0} Datensätze liegen noch keine Rückmeldungen vor.";
			}
			return string.Format(format, unchangedRecordCount) + " Bitte versuchen Sie es zu einem späteren Zeitpunkt noch einmal.";
		}

		/// <summary>
		/// Shows the Windows user name in the status bar item; nothing version-related is set here.
		/// </summary>
		private void SetVersion()
		{
			string userName = Environment.UserName;
			sbiUserName.Content = userName;
		}

		/// <summary>
		/// For every valid certificate store of the current Mandant's sender, it rebuilds the PFX
		/// where the private key is unusable and the rebuild succeeds. Changed stores are updated,
		/// and all of it is committed in one transaction.
		/// </summary>
		private void FixCertificates()
		{
			using (DbAction dbAction = new DbAction())
			{
				Mandant mandant = dbAction.Session.Load<Mandant>(DOffice.MandantId);
				foreach (EveCertStore item in (from x in dbAction.Session.Query<EveCertStore>()
					where x.Status == EveCertStoreStatus.Valid
					where x.Absender == mandant.Absender
					select x).ToList())
				{
					if (!item.CanUsePrivateKey() && item.TryRebuildPfx())
					{
						dbAction.Session.Update(item);
					}
				}
				dbAction.Session.Flush();
				dbAction.Transaction.Commit();
			}
		}

		/// <summary>
		/// For each settings row, groups the sender's valid and requested P12 and Elster stores by
		/// type, takes the newest decodable valid one, and classifies its remaining lifetime. It
		/// then warns the user, marks expired stores as expired and offers a renewal.
		/// </summary>
		private void CheckCertificates()
		{
			// Captured once, so every store is measured against the same instant.
			DateTime now = DateTime.Now;
			using (DbAction dbAction = new DbAction())
			{
				List<EveSettings> list = dbAction.Session.Query<EveSettings>().ToList();
				Mandant mandant = dbAction.Session.Load<Mandant>(DOffice.MandantId);
				// Without a sender there are no certificates to check.
				if (mandant.Absender == null)
				{
					return;
				}
				AbsenderOnlineversand sender = mandant.Absender;
				foreach (EveSettings item in list)
				{
					string betriebsnummer = sender.Betriebsnummer;
					foreach (IGrouping<string, EveCertStore> item2 in from x in (from x in dbAction.Session.Query<EveCertStore>()
						where x.Status == EveCertStoreStatus.Valid || x.Status == EveCertStoreStatus.Requested
						where x.Absender == sender
						where x.CertStoreType == CertStoreDatabase.ToString(CertStoreEntryType.P12) || x.CertStoreType == CertStoreDatabase.ToString(CertStoreEntryType.Elster)
						select x).ToList()
						group x by x.CertStoreType)
					{
						// Elster stores are only checked in Basic authentication mode; every other
						// mode skips them.
						bool flag = item2.Key == CertStoreDatabase.ToString(CertStoreEntryType.Elster);
						string text = (flag ? "ELSTER-Zertifikat" : "ITSG-Zertifikat");
						if (flag && item.Elster.Mode != ElsterAuthenticationMode.Basic)
						{
							continue;
						}
						// The highest CertStoreId among valid stores that still decode is taken as
						// the current certificate; a group with none is skipped.
						EveCertStore eveCertStore = (from x in item2
							where x.Status == EveCertStoreStatus.Valid
							where CanDecodeCert(x)
							orderby x.CertStoreId descending
							select x).FirstOrDefault();
						if (eveCertStore == null)
						{
							continue;
						}
						X509Certificate2 certificate = CertStoreDatabase.GetCertificate(eveCertStore);
						// Any Requested entry of the same type counts as an open renewal request.
						bool hasOpenRequest = item2.Count((EveCertStore x) => x.Status == EveCertStoreStatus.Requested) != 0;
						TimeSpan timeSpan = certificate.NotAfter - now;
						RemainingCertTimeMessage messageType = GetCertRemainingMessageType(certificate, timeSpan.TotalDays, hasOpenRequest);
						Action action = null;
						string text2 = null;
						switch (messageType)
						{
						case RemainingCertTimeMessage.Expired:
							text2 = string.Format("Ihr {0} ist abgelaufen und wurde deaktiviert.", text);
							break;
						case RemainingCertTimeMessage.UpdateRequired:
							// timeSpan.Days truncates toward zero, so 20.7 remaining days read "20
							// Tagen" and 1.4 days read "1 Tag".
							text2 = string.Format("Ihr {0} wird in {1} {2} ablaufen.", text, timeSpan.Days, (timeSpan.Days == 1) ? "Tag" : "Tagen");
							break;
						case RemainingCertTimeMessage.RequestAnswerRequired:
							text2 = string.Format("Ihr {0} wird in {1} {2} ablaufen. Bitte holen Sie ihr angefordertes Zertifikat vor dem Ablauf des alten Zertifikats ab.", text, timeSpan.Days, (timeSpan.Days == 1) ? "Tag" : "Tagen");
							break;
						}
						// Renewal is offered only when a new certificate is needed: for the other
						// certificate type the app's own request flow runs, and for Elster the
						// Elster online site opens.
						if (messageType == RemainingCertTimeMessage.UpdateRequired || messageType == RemainingCertTimeMessage.Expired)
						{
							if (!flag)
							{
								text2 += " Wollen Sie ein neues Zertifikat beantragen?";
								action = delegate
								{
									App.CreateItsgCert(this, sender);
								};
							}
							else
							{
								text2 += " Wollen Sie auf der ElsterOnline-Seite ein neues Zertifikat beantragen?";
								action = delegate
								{
									Process.Start("http://www.elsteronline.de/");
								};
							}
						}
						// EnoughTime and UpdateRequested leave the message null, so nothing is
						// shown.
						if (text2 != null)
						{
							// Yes/No appears only when a renewal action exists; otherwise the box
							// only has OK and action stays unused.
							MessageBoxResult messageBoxResult = MessageBox.Show(this, text2, Properties.Resources.AppTitle, (action != null) ? MessageBoxButton.YesNo : MessageBoxButton.OK, MessageBoxImage.Asterisk);
							// An expired store is marked Expired and committed whatever the user
							// answers.
							if (messageType == RemainingCertTimeMessage.Expired)
							{
								eveCertStore.Status = EveCertStoreStatus.Expired;
								dbAction.Session.Update(eveCertStore);
								dbAction.Transaction.Commit();
							}
							if (messageBoxResult == MessageBoxResult.Yes)
							{
								action();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Any exception while reading the certificate counts as not decodable, which keeps such
		/// entries out of the selection in CheckCertificates.
		/// </summary>
		private bool CanDecodeCert(EveCertStore certEntry)
		{
			try
			{
				CertStoreDatabase.GetCertificate(certEntry);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Thresholds in days: below 0 is Expired and above 42 is EnoughTime. From 0 to 21 with an
		/// open request it is RequestAnswerRequired, and above 21 up to 42 with a request it is
		/// UpdateRequested; with no request anything up to 42 is UpdateRequired. For example, 30
		/// days with a request is UpdateRequested (silent), 30 days without one is UpdateRequired,
		/// and 10 days with one is RequestAnswerRequired.
		/// </summary>
		private RemainingCertTimeMessage GetCertRemainingMessageType(X509Certificate2 cert, double remainingDays, bool hasOpenRequest)
		{
			if (remainingDays < 0.0)
			{
				return RemainingCertTimeMessage.Expired;
			}
			if (remainingDays > 42.0)
			{
				return RemainingCertTimeMessage.EnoughTime;
			}
			if (remainingDays <= 21.0 && hasOpenRequest)
			{
				return RemainingCertTimeMessage.RequestAnswerRequired;
			}
			if (hasOpenRequest)
			{
				return RemainingCertTimeMessage.UpdateRequested;
			}
			return RemainingCertTimeMessage.UpdateRequired;
		}

		private void AddDataView(IEveDataView eveDataView)
		{
			// A view without its own tab is still registered, but gets neither a tab nor button
			// wiring.
			RibbonTabItem ribbonTab = eveDataView.GetRibbonTab();
			if (ribbonTab != null)
			{
				_dataViewForRibbon[ribbonTab] = eveDataView;
			}
			_dataViews.Add(eveDataView);
			if (ribbonTab != null)
			{
				xrMain.Tabs.Add(ribbonTab);
				ButtonTool buttonTool;
				// Ribbon controls are found by fixed names and missing ones are skipped; a control
				// with such a name that is not a ButtonTool makes the cast throw.
				if ((object)(buttonTool = (ButtonTool)eveDataView.FindRibbonControl("btnSend")) != null)
				{
					buttonTool.Click += btnSend_Click;
				}
				ButtonTool buttonTool2;
				if ((object)(buttonTool2 = (ButtonTool)eveDataView.FindRibbonControl("btnReceive")) != null)
				{
					buttonTool2.Click += btnReceive_Click;
				}
				ButtonTool buttonTool3;
				if ((object)(buttonTool3 = (ButtonTool)eveDataView.FindRibbonControl("btnDelete")) != null)
				{
					buttonTool3.Click += btnDelete_Click;
				}
				ButtonTool buttonTool4;
				if ((object)(buttonTool4 = (ButtonTool)eveDataView.FindRibbonControl("btnPreview")) != null)
				{
					buttonTool4.Click += btnPreview_Click;
				}
				ButtonTool buttonTool5;
				if ((object)(buttonTool5 = (ButtonTool)eveDataView.FindRibbonControl("btnPrint")) != null)
				{
					buttonTool5.Click += btnPrint_Click;
				}
				ButtonTool buttonTool6;
				if ((object)(buttonTool6 = (ButtonTool)eveDataView.FindRibbonControl("btnExportPdf")) != null)
				{
					buttonTool6.Click += btnExportPdf_Click;
				}
				ButtonTool buttonTool7;
				if ((object)(buttonTool7 = (ButtonTool)eveDataView.FindRibbonControl("btnDetails")) != null)
				{
					buttonTool7.Click += btnDetails_Click;
				}
				ButtonTool buttonTool8;
				if ((object)(buttonTool8 = (ButtonTool)eveDataView.FindRibbonControl("btnShowProtocol")) != null)
				{
					buttonTool8.Click += btnShowProtocol_Click;
				}
			}
			// Each filter's radio button is mapped to its view and filter, and checking it runs
			// FilterChecked for exactly that pair.
			foreach (EveDataViewGroupFilter groupFilter in eveDataView.GroupFilters)
			{
				EveDataViewGroupFilter tempFilter = groupFilter;
				_dataViewForMenuButton[groupFilter.MenuButton] = eveDataView;
				_dataViewFilterForMenuButton[groupFilter.MenuButton] = tempFilter;
				groupFilter.MenuButton.Checked += delegate(object sender, RoutedEventArgs e)
				{
					FilterChecked(eveDataView, tempFilter, sender, e);
				};
			}
		}

		/// <summary>
		/// Runs the show-protocol command on the selection and opens the produced file with its
		/// associated program. ApplicationExceptions are logged and shown to the user, while other
		/// exceptions are not caught here.
		/// </summary>
		private void btnShowProtocol_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			List<object> dataItems = _activeDataView.GetSelectedItems().ToList();
			EveDataCommandShowProtocol eveDataCommandShowProtocol = new EveDataCommandShowProtocol
			{
				DataItems = dataItems
			};
			try
			{
				_activeDataView.Execute(eveDataCommandShowProtocol);
				if (!string.IsNullOrEmpty(eveDataCommandShowProtocol.OutputFileName))
				{
					Process.Start(eveDataCommandShowProtocol.OutputFileName);
				}
			}
			catch (ApplicationException ex)
			{
				_log.Error(ex.Message, ex);
				MessageBox.Show(this, ex.Message, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void btnExportPdf_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			// Builds the report through PrintItems in preview mode, then exports it with a PDF
			// export set to open the result afterwards.
			PrintItems(_activeDataView, preview: true, showDesigner: false, delegate(Report report)
			{
				PDFExport pDFExport = new PDFExport
				{
					AllowCopy = true,
					AllowOpenAfter = true,
					AllowPrint = true,
					OpenAfterExport = true
				};
				pDFExport.SetReport(report);
				pDFExport.Export(report);
			});
		}

		/// <summary>
		/// Collects transfer details for every selected record into one shared FlowDocument. A
		/// record whose procedure has no detail view, or whose query throws, adds an explanatory
		/// paragraph instead, so one failure does not hide the others.
		/// </summary>
		private void btnDetails_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			// The Cast throws if the selection contains anything other than EveMeldeDaten.
			List<EveMeldeDaten> list = _activeDataView.GetSelectedItems().Cast<EveMeldeDaten>().ToList();
			if (list.Count == 0)
			{
				return;
			}
			FlowDocument flowDocument = new FlowDocument();
			foreach (EveMeldeDaten item in list)
			{
				EveDataCommandQueryTransferDetails eveDataCommandQueryTransferDetails = new EveDataCommandQueryTransferDetails(item)
				{
					InfoText = flowDocument
				};
				try
				{
					_activeDataView.Execute(eveDataCommandQueryTransferDetails);
				}
				catch (NotImplementedException)
				{
					flowDocument.Blocks.Add(new Paragraph(new Run("Für dieses Verfahren ist noch keine Detail-Anzeige verfügbar.")));
				}
				catch (Exception ex2)
				{
					flowDocument.Blocks.Add(new Paragraph(new Run(ex2.Message)));
				}
			}
			new DataResultMessageViewer(flowDocument)
			{
				Owner = this
			}.ShowDialog();
		}

		private void btnPreview_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			Action<Report> reportAction;
			// Holding Shift opens the report designer; showDesigner is also passed to the print
			// command.
			bool showDesigner = _shiftPressed;
			if (_shiftPressed)
			{
				// Cleared here so a stale flag cannot turn a later click into a designer call.
				_shiftPressed = false;
				reportAction = delegate(Report report)
				{
					report.Design(true);
				};
			}
			else
			{
				reportAction = delegate(Report report)
				{
					report.ShowPrepared(true);
				};
			}
			PrintItems(_activeDataView, preview: true, showDesigner, reportAction);
		}

		/// <summary>
		/// Checks the licence, asks the view whether the selection can be received, and confirms
		/// with the view's QueryMessage. It then receives the records, reports how many are still
		/// waiting for an answer, and reloads.
		/// </summary>
		private void btnReceive_Click(object sender, RoutedEventArgs e)
		{
			if (IsOnlineModuleActive())
			{
				App.StartAction();
				EveDataCommandQueryReceiveInformation eveDataCommandQueryReceiveInformation = new EveDataCommandQueryReceiveInformation
				{
					DataItems = _activeDataView.GetSelectedItems().ToList()
				};
				_activeDataView.Execute(eveDataCommandQueryReceiveInformation);
				if (eveDataCommandQueryReceiveInformation.CanReceive && MessageBox.Show(this, eveDataCommandQueryReceiveInformation.QueryMessage, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
				{
					List<RecordInfo> list = ReceiveItems(_activeDataView, eveDataCommandQueryReceiveInformation);
					string successMessage = eveDataCommandQueryReceiveInformation.SuccessMessage;
					string missingReturnMessagesInfo = GetMissingReturnMessagesInfo(list.Count((RecordInfo x) => x.Status == RecordStatus.Ignored));
					ShowProgressResult(successMessage, list, missingReturnMessagesInfo);
					ReloadData();
				}
			}
		}

		/// <summary>
		/// Combines the view's answer with two checks of its own on the selected items as given: at
		/// least one item is selected, and none has status Quality. For example, three selected
		/// records with one in Quality disable sending whatever the view reports.
		/// </summary>
		private EveDataCommandQuerySendInformation QuerySendInfo()
		{
			EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation = new EveDataCommandQuerySendInformation
			{
				IsOutgoing = IsOutgoing(_activeDataView.ActiveFilter),
				DataItems = _activeDataView.GetSelectedItems().ToList()
			};
			bool flag = eveDataCommandQuerySendInformation.DataItems.OfType<EveMeldeDaten>().Count((EveMeldeDaten x) => x.DatenSendung.VersandStatus == EveVersandStatus.Quality) != 0;
			bool num = eveDataCommandQuerySendInformation.DataItems.Count != 0;
			_activeDataView.Execute(eveDataCommandQuerySendInformation);
			eveDataCommandQuerySendInformation.CanSend = (eveDataCommandQuerySendInformation.CanSend && num && !flag);
			return eveDataCommandQuerySendInformation;
		}

		/// <summary>
		/// An inactive licence, a trial licence or an unknown trial state (null counts as trial)
		/// shows a licence message and blocks the action.
		/// </summary>
		private bool IsOnlineModuleActive()
		{
			Quanedex.LicenseInformation.LicenseQuery licenseQuery = new Quanedex.LicenseInformation.LicenseQuery();
			if (!licenseQuery.IsActive || (licenseQuery.IsTrial ?? true))
			{
				MessageBox.Show(this, "Eine Lizenzüberprüfung hat ergeben, dass Sie derzeit mit keiner gültigen Lizenz arbeiten. Bitte wenden Sie sich an unseren Vertrieb, damit Sie dort eine gültige Lizenz erhalten.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}
			return true;
		}

		private void btnSend_Click(object sender, RoutedEventArgs e)
		{
			if (!IsOnlineModuleActive())
			{
				return;
			}
			App.StartAction();
			// Outside the outgoing filter the button only makes records ready for sending; the
			// actual transfer happens from the outgoing filter.
			if (!IsOutgoing(_activeDataView.ActiveFilter))
			{
				if (MessageBox.Show(this, "Wollen Sie die Daten zum Versand bereitstellen?", Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
				{
					PrepareForSendItems(_activeDataView);
					ReloadData();
				}
			}
			else
			{
				EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation = QuerySendInfo();
				if (eveDataCommandQuerySendInformation.CanSend && MessageBox.Show(this, eveDataCommandQuerySendInformation.QueryMessage, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
				{
					List<RecordInfo> recordInfoItems = SendItems(_activeDataView, eveDataCommandQuerySendInformation);
					ShowProgressResult(eveDataCommandQuerySendInformation.SuccessMessage, recordInfoItems);
					ReloadData();
				}
			}
		}

		/// <summary>
		/// Marks the movable selected records as ready for sending (Bereitgestellt). The list is
		/// fully built before any database work, so a Cancel on a re-send prompt aborts before
		/// anything is written.
		/// </summary>
		private void PrepareForSendItems(IEveDataView activeDataView)
		{
			try
			{
				List<EveMeldeDaten> list = GetMoveableRecords(activeDataView, activeDataView.ActiveFilter, useEveCheck: true).ToList();
				if (list.Count == 0)
				{
					return;
				}
				using (DbAction dbAction = new DbAction())
				{
					foreach (EveMeldeDaten item in list)
					{
						// Keeps the loaded objects in step with the bulk HQL update, which changes
						// rows directly and not through the session's tracked objects.
						item.DatenSendung.VersandStatus = EveVersandStatus.Bereitgestellt;
					}
					dbAction.Session.CreateQuery("update EveDatenSendung ds set ds.VersandStatus=:status where ds.EveDatenSendungId in (:ids)").SetEnum("status", EveVersandStatus.Bereitgestellt).SetParameterList("ids", list.Select((EveMeldeDaten x) => x.DatenSendung.EveDatenSendungId)
						.Cast<object>()
						.ToArray())
						.ExecuteUpdate();
					dbAction.Transaction.Commit();
				}
			}
			catch (CannotMoveToOutgoingException)
			{
			}
		}

		/// <summary>
		/// Checks the selection, then shows a modal Progress dialog; once the dialog is visible,
		/// print commands fill the shared report. Errors are collected, the first one is shown in
		/// an ErrorDialog, and only an error-free run passes the report to reportAction.
		/// </summary>
		private void PrintItems(IEveDataView eveDataView, bool preview, bool showDesigner, Action<Report> reportAction)
		{
			FlowDocument infoText = new FlowDocument(new Paragraph(new Run("Aufbereiten der Daten")));
			Report report = new Report();
			List<Exception> errorMessages = new List<Exception>();
			// Selection and filter come from _activeDataView while commands run on eveDataView;
			// every caller in this class passes _activeDataView, so both are the same view.
			List<object> seletedItems = _activeDataView.GetSelectedItems().ToList();
			if (seletedItems.Count == 0)
			{
				MessageBox.Show(this, "Es liegen keine Daten für den Ausdruck, bzw. Export vor.", Properties.Resources.AppTitle);
				return;
			}
			bool isOutgoing = IsOutgoing(_activeDataView.ActiveFilter);
			Progress dlg = new Progress();
			dlg.SetInfo(infoText);
			dlg.Owner = this;
			dlg.IsVisibleChanged += delegate(object s, DependencyPropertyChangedEventArgs e)
			{
				if ((bool)e.NewValue)
				{
					// Protocol filters print the whole selection with one command on the UI thread
					// and close the dialog themselves. Other filters print record by record on the
					// worker thread started by ProgressStarted.
					if (IsProtocol(_activeDataView.ActiveFilter))
					{
						try
						{
							EveDataCommandPrint command = new EveDataCommandPrint
							{
								Preview = preview,
								Report = report,
								Outgoing = isOutgoing,
								ShowDesigner = showDesigner,
								DataItem = seletedItems
							};
							report.Dictionary.DataSources.Clear();
							eveDataView.Execute(command);
						}
						catch (Exception item2)
						{
							errorMessages.Add(item2);
						}
						dlg.Close();
					}
					else
					{
						ProgressStarted((Progress)s, seletedItems, delegate(object record)
						{
							try
							{
								EveDataCommandPrint command2 = new EveDataCommandPrint
								{
									Preview = preview,
									Report = report,
									Outgoing = isOutgoing,
									ShowDesigner = showDesigner,
									DataItem = record
								};
								// The report's registered data and data sources are cleared before
								// each record, so every command starts from an empty data
								// dictionary on the shared report.
								report.Dictionary.ClearRegisteredData();
								report.Dictionary.DataSources.Clear();
								eveDataView.Execute(command2);
								return true;
							}
							catch (Exception item3)
							{
								errorMessages.Add(item3);
								// Returning false stops the loop at the first record that fails to
								// print.
								return false;
							}
						});
					}
				}
			};
			dlg.ShowDialog();
			if (errorMessages.Count != 0)
			{
				new ErrorDialog(errorMessages[0], Properties.Resources.AppTitle)
				{
					Owner = this
				}.ShowDialog();
			}
			else
			{
				reportAction(report);
			}
		}

		/// <summary>
		/// Sends each record with its own command behind a modal Progress dialog and returns one
		/// RecordInfo per processed record; the first failure stops the run.
		/// </summary>
		private List<RecordInfo> SendItems(IEveDataView eveDataView, EveDataCommandQuerySendInformation info)
		{
			IList<object> records;
			records = info.DataItems;
			List<RecordInfo> recordInfoItems = new List<RecordInfo>();
			Func<object, bool> send = delegate(object record)
			{
				try
				{
					EveDataCommandSend command = new EveDataCommandSend
					{
						Info = info,
						DataItem = record
					};
					eveDataView.Execute(command);
					recordInfoItems.Add(new RecordInfo(record, RecordSource.Outgoing, ignored: false));
					return true;
				}
				catch (Exception e)
				{
					recordInfoItems.Add(new RecordInfo(record, RecordSource.Outgoing, e));
					return false;
				}
			};
			// Reorders the work: items that are not EveMeldeDaten come first, then records of
			// other procedures in their given order, then Av1/Av2 records sorted by DateiNummer.
			// For example, [Av2#5, SV#1, Av1#3] becomes [SV#1, Av1#3, Av2#5].
			List<EveMeldeDaten> records2 = records.OfType<EveMeldeDaten>().ToList();
			List<object> list = records.Where((object x) => !(x is EveMeldeDaten)).ToList();
			List<EveMeldeDaten> list2;
			List<EveMeldeDaten> list3;
			list2 = (from x in records2.Where((EveMeldeDaten x) => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.Av1 || x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.Av2).OrderBy((EveMeldeDaten x) => x.DateiNummer)
				select x).ToList();
			list3 = records2.Where((EveMeldeDaten x) => x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.Av1 && x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.Av2).ToList();
			List<object> list4 = new List<object>();
			list4.AddRange(list);
			list4.AddRange(list3);
			list4.AddRange(list2);
			records = list4;
			// Raised for the whole modal run and lowered in finally, even when the dialog throws.
			UseElsterFromOluempLevel++;
			try
			{
				bool firstPaint = true;
				Progress progress = new Progress();
				progress.SetInfo(info.InfoText);
				if (IsVisible)
				{
					progress.Owner = this;
				}
				// ContentRendered can fire more than once; firstPaint makes sure the worker thread
				// starts only once.
				progress.ContentRendered += delegate(object s, EventArgs e)
				{
					if (firstPaint)
					{
						firstPaint = false;
						ProgressStarted((Progress)s, records, send);
					}
				};
				progress.ShowDialog();
				InformationUtilities.SendInformation();
			}
			finally
			{
				UseElsterFromOluempLevel--;
			}
			return recordInfoItems;
		}

		/// <summary>
		/// Receives answers for the given records that are still in status Gesendet; the Cast
		/// throws for any item that is not EveMeldeDaten.
		/// </summary>
		private List<RecordInfo> ReceiveItems(IEveDataView eveDataView, EveDataCommandQueryReceiveInformation info)
		{
			List<EveMeldeDaten> records;
			records = info.DataItems.Cast<EveMeldeDaten>().Where((EveMeldeDaten x) => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).ToList();
			List<RecordInfo> recordInfoItems = new List<RecordInfo>();
			UseElsterFromOluempLevel++;
			try
			{
				bool firstPaint = true;
				Progress progress = new Progress();
				progress.SetInfo(info.InfoText);
				if (IsVisible)
				{
					progress.Owner = this;
				}
				progress.ContentRendered += delegate(object s, EventArgs e)
				{
					if (!firstPaint)
					{
						return;
					}
					firstPaint = false;
					ProgressStarted((Progress)s, records, delegate(EveMeldeDaten record)
					{
						try
						{
							EveDataCommandReceive command = new EveDataCommandReceive
							{
								Info = info,
								DataItem = record
							};
							eveDataView.Execute(command);
							// Re-reads DatenSendung from the database in a fresh session to see
							// the status written by the receive command.
							using (DbAction dbAction = new DbAction())
							{
								dbAction.Session.Refresh(record.DatenSendung);
								dbAction.Transaction.Commit();
							}
							// A record that is still Gesendet got no readable answer, so it is
							// counted as Ignored, which the callers report as a missing response.
							bool flag = record.DatenSendung.VersandStatus == EveVersandStatus.Gesendet;
							string message = (flag ? "Antwort konnte nicht gelesen werden. Wartezeit noch nicht abgelaufen?" : null);
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, flag)
							{
								Message = message
							});
							return true;
						}
						catch (ElsterRecieveDateException)
						{
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, ignored: true, "Wartezeit noch nicht abgelaufen."));
							return true;
						}
						catch (ElenaException e3)
						{
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, e3));
							return true;
						}
						catch (Exception e4)
						{
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, e4));
							return false;
						}
					});
				};
				progress.ShowDialog();
			}
			finally
			{
				UseElsterFromOluempLevel--;
			}
			return recordInfoItems;
		}

		/// <summary>
		/// Builds one summary line: "- procedure/file number: " for EveMeldeDaten, otherwise just
		/// "- ", followed by a text that depends on the status.
		/// </summary>
		private string GetRecordStatusMessage(RecordInfo recordInfo)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (recordInfo.Record is EveMeldeDaten eveMeldeDaten)
			{
				stringBuilder.AppendFormat("- {0}/{1}: ", App.ToString(eveMeldeDaten.VerfahrensKuerzel), eveMeldeDaten.DateiNummer);
			}
			else
			{
				stringBuilder.AppendFormat("- ");
			}
			switch (recordInfo.Status)
			{
			case RecordStatus.Ignored:
				if (!string.IsNullOrEmpty(recordInfo.Message))
				{
					stringBuilder.AppendLine(recordInfo.Message);
				}
				else
				{
					stringBuilder.AppendLine("Der Datensatz wurde ignoriert.");
				}
				break;
			case RecordStatus.Success:
				stringBuilder.AppendLine("Der Datensatz wurde erfolgreich abgearbeitet.");
				break;
			case RecordStatus.Error:
				if (recordInfo.Exception is ElenaException ex)
				{
					// For ELENA errors the description is added in parentheses after the message.
					stringBuilder.AppendLine($"- {ex.Message} ({ex.Description})");
				}
				else
				{
					stringBuilder.AppendLine(recordInfo.Message);
				}
				break;
			case RecordStatus.FatalError:
				// A fatal error shows the full exception text, including its stack trace.
				stringBuilder.AppendLine(recordInfo.Exception.ToString());
				break;
			}
			return stringBuilder.ToString();
		}

		private void ShowProgressResult(string successMessage, IList<RecordInfo> recordInfoItems)
		{
			// Same summary without an additional message.
			ShowProgressResult(successMessage, recordInfoItems, null);
		}

		/// <summary>
		/// successMessage is a format string whose {0} receives the success count, for example 4
		/// successes put 4 into {0}. The text then lists the additional message and every Error or
		/// FatalError line.
		/// </summary>
		private void ShowProgressResult(string successMessage, IList<RecordInfo> recordInfoItems, string additionalMessage)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = recordInfoItems.Count((RecordInfo x) => x.Status == RecordStatus.Success);
			if (num != 0)
			{
				stringBuilder.AppendLine(string.Format(successMessage, num));
			}
			if (!string.IsNullOrEmpty(additionalMessage))
			{
				stringBuilder.AppendLine(additionalMessage);
			}
			List<RecordInfo> list = (from x in recordInfoItems
				where x.Status == RecordStatus.Error || x.Status == RecordStatus.FatalError
				select x).ToList();
			if (list.Count != 0)
			{
				stringBuilder.AppendLine("Folgende Fehler sind bei der Datenübertagung aufgetreten:");
				foreach (RecordInfo item in list)
				{
					stringBuilder.AppendLine(GetRecordStatusMessage(item));
				}
			}
			string text = stringBuilder.ToString();
			// Nothing is shown when there were no successes, no additional text and no errors, for
			// example when all records were ignored.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			// A single fatal error replaces the whole summary with an ErrorDialog for the first
			// fatal exception.
			RecordInfo recordInfo = list.FirstOrDefault((RecordInfo x) => x.Status == RecordStatus.FatalError);
			if (recordInfo != null)
			{
				new ErrorDialog(recordInfo.Exception, Properties.Resources.AppTitle)
				{
					Owner = this
				}.ShowDialog();
				return;
			}
			bool num2 = list.Count != 0;
			// Errors use the stop icon; pure success or information uses the information icon.
			MessageBox.Show(this, text, Properties.Resources.AppTitle, MessageBoxButton.OK, num2 ? MessageBoxImage.Hand : MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// Drives a started Progress dialog from a background thread. The thread calls send for
		/// each record in order, advances one step per record, and stops on false, on abort or when
		/// the dialog stops running. It finishes the dialog and finally reloads the main window on
		/// the UI thread.
		/// </summary>
		private void ProgressStarted<T>(Progress progress, IList<T> records, Func<T, bool> send)
		{
			// Read on the UI thread before the worker starts, because WPF dependency properties
			// cannot be read from another thread.
			bool mainWindowIsVisible = base.Visibility == Visibility.Visible;
			progress.Start(records.Count);
			Thread thread = new Thread(delegate(object t)
			{
				UseElsterFromOluempLevel++;
				try
				{
					foreach (T record in records)
					{
						try
						{
							if (!send(record))
							{
								break;
							}
						}
						catch (Exception ex)
						{
							_log.Error(ex.Message, ex);
							// The exception is logged and then rethrown from the worker thread.
							throw;
						}
						progress.AddStep(1.0);
						if (progress.IsAborted || !progress.IsRunning)
						{
							break;
						}
					}
					if (progress.IsRunning)
					{
						progress.Finish();
					}
				}
				finally
				{
					UseElsterFromOluempLevel--;
				}
				// The window is reloaded only if it was visible when processing started, for
				// example not during a send or receive run while the main window is hidden.
				if (mainWindowIsVisible)
				{
					base.Dispatcher.Invoke(ReloadData);
				}
			});
			// The worker runs in a single-threaded apartment, so the send callbacks can create
			// STA-bound objects such as WPF elements.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start(thread);
		}

		/// <summary>
		/// Reacts to a filter button being checked: it reloads the records, makes this view and
		/// filter active, shows the view's control and recomputes the ribbon buttons.
		/// </summary>
		private void FilterChecked(IEveDataView eveDataView, EveDataViewGroupFilter groupFilter, object sender, RoutedEventArgs e)
		{
			LoadMeldeDaten();
			RibbonTabItem ribbonTab = eveDataView.GetRibbonTab();
			if (ribbonTab == null)
			{
				// Views without their own tab belong to the first tab.
				ribbonTab = xrMain.Tabs[0];
			}
			// With _switchToContextRibbon false the target is the current tab, so
			// _ribbonTabChangedByMenu stays false and no tab change happens.
			RibbonTabItem ribbonTabItem = ((!_switchToContextRibbon) ? xrMain.SelectedTab : ribbonTab);
			_ribbonTabChangedByMenu = xrMain.SelectedTab != ribbonTabItem;
			_activeDataView = eveDataView;
			eveDataView.ActiveFilter = groupFilter;
			ShowViewControl();
			if (_switchToContextRibbon)
			{
				xrMain.SelectedTab = ribbonTabItem;
			}
			UpdateRibbonButtons(ribbonTabItem, eveDataView, groupFilter);
		}

		/// <summary>
		/// True for any filter in grpOutgoing and for a grpShowAll filter whose SubGroupName is
		/// exactly "Postausgang"; every other filter returns false.
		/// </summary>
		private bool IsOutgoing(EveDataViewGroupFilter groupFilter)
		{
			if (!(groupFilter.GroupId == "grpOutgoing"))
			{
				if (groupFilter.GroupId == "grpShowAll")
				{
					return groupFilter.SubGroupName == "Postausgang";
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same rule as IsOutgoing, for grpProtocol and the "Protokolle" sub-group of grpShowAll.
		/// </summary>
		private bool IsProtocol(EveDataViewGroupFilter groupFilter)
		{
			if (!(groupFilter.GroupId == "grpProtocol"))
			{
				if (groupFilter.GroupId == "grpShowAll")
				{
					return groupFilter.SubGroupName == "Protokolle";
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns null when the user cancels, which aborts the whole move, and otherwise whether
		/// the record may go to the outgoing state. With useEveCheck false, the re-provision check
		/// is still called, but its verdict is ignored and no prompt appears.
		/// </summary>
		private bool? CanMoveToOutgoing(EveMeldeDaten item, bool useEveCheck)
		{
			Eve.Uebertragung.InfoErneuteBereitstellung infoErneuteBereitstellung = App.Eve.UeberpruefeErneuteBereitstellung(item.DatenSendung);
			bool moeglich = !useEveCheck || infoErneuteBereitstellung.Moeglich;
			if (!moeglich)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine(infoErneuteBereitstellung.Grund);
				stringBuilder.AppendLine("Wollen Sie die Datei trotzdem erneut versenden?");
				// The prompt defaults to No; Yes overrides the check, and No leaves it refused.
				switch (MessageBox.Show(stringBuilder.ToString(), Properties.Resources.AppTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, MessageBoxResult.No))
				{
				case MessageBoxResult.Cancel:
					return null;
				case MessageBoxResult.Yes:
					moeglich = true;
					break;
				}
			}
			// Av1 and Av2 records are never movable, even after Yes, and AOK records are not
			// movable while their status is Elster1Response.
			bool arg = item.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.Av1 && item.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.Av2 && (item.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.AOK || !(item.DatenSendung.VersandStatus == EveVersandStatus.Elster1Response));
			return arg && moeglich;
		}

		/// <summary>
		/// Lazy iterator: the prompts in CanMoveToOutgoing appear while a caller enumerates it, and
		/// an outgoing filter yields nothing. Items are requested with
		/// allowNoneSelectedAsAllSelected set to false, unlike the other selection calls in this
		/// class.
		/// </summary>
		private IEnumerable<EveMeldeDaten> GetMoveableRecords(IEveDataView eveDataView, EveDataViewGroupFilter groupFilter, bool useEveCheck)
		{
			if (IsOutgoing(groupFilter))
			{
				yield break;
			}
			List<EveMeldeDaten> list = eveDataView.GetSelectedItems(allowNoneSelectedAsAllSelected: false).OfType<EveMeldeDaten>().ToList();
			foreach (EveMeldeDaten item in list)
			{
				bool? flag = CanMoveToOutgoing(item, useEveCheck);
				if (!flag.HasValue)
				{
					// A cancelled prompt ends the enumeration with an exception, so the caller
					// gets no partial result.
					throw new CannotMoveToOutgoingException();
				}
				if (flag.Value)
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Enumerates every selected record without prompts; the result is true as soon as any
		/// record passes the procedure and status rules.
		/// </summary>
		private bool CanMoveToOutgoing(IEveDataView eveDataView, EveDataViewGroupFilter groupFilter)
		{
			return GetMoveableRecords(eveDataView, groupFilter, useEveCheck: false).Count() != 0;
		}

		private void UpdateRibbonButtons(RibbonTabItem ribbonTabItem, IEveDataView eveDataView, EveDataViewGroupFilter groupFilter)
		{
			// Lets pending work of background priority and above run first, so selection changes
			// are settled before the buttons are evaluated.
			base.Dispatcher.Invoke(delegate
			{
			}, DispatcherPriority.Background);
			bool flag = IsOutgoing(groupFilter);
			ButtonTool buttonTool = (ButtonTool)eveDataView.FindRibbonControl("btnSend");
			// QuerySendInfo and QueryDeleteInfo read _activeDataView; every caller has already
			// made it the same view as eveDataView.
			EveDataCommandQuerySendInformation eveDataCommandQuerySendInformation = QuerySendInfo();
			// In the outgoing filter, Send needs the view's capability and a positive query.
			// Elsewhere it is enabled as soon as any selected record can be moved to outgoing, and
			// then it reads "Zum Versand bereitstellen".
			btnSend.IsEnabled = (eveDataView.Capabilities.CanSend && flag && eveDataCommandQuerySendInformation.CanSend) || CanMoveToOutgoing(eveDataView, groupFilter);
			if (!flag)
			{
				btnSend.Caption = "Zum Versand bereitstellen";
			}
			else
			{
				btnSend.Caption = "Senden";
			}
			// The view's own ribbon tab carries copies of these buttons, which mirror the main
			// buttons' state.
			if (buttonTool != null)
			{
				buttonTool.IsEnabled = btnSend.IsEnabled;
				buttonTool.Caption = btnSend.Caption;
			}
			ButtonTool buttonTool2 = (ButtonTool)eveDataView.FindRibbonControl("btnReceive");
			EveDataCommandQueryReceiveInformation eveDataCommandQueryReceiveInformation = new EveDataCommandQueryReceiveInformation
			{
				DataItems = _activeDataView.GetSelectedItems().ToList()
			};
			eveDataView.Execute(eveDataCommandQueryReceiveInformation);
			// Receive is never offered in the outgoing filter.
			btnReceive.IsEnabled = (eveDataView.Capabilities.CanReceive && eveDataCommandQueryReceiveInformation.CanReceive && !flag);
			if (buttonTool2 != null)
			{
				buttonTool2.IsEnabled = btnReceive.IsEnabled;
			}
			ButtonTool buttonTool3 = (ButtonTool)eveDataView.FindRibbonControl("btnDelete");
			EveDataCommandQueryDeleteInformation eveDataCommandQueryDeleteInformation = QueryDeleteInfo();
			btnDelete.IsEnabled = eveDataCommandQueryDeleteInformation.CanDelete;
			if (buttonTool3 != null)
			{
				buttonTool3.IsEnabled = btnDelete.IsEnabled;
			}
			ButtonTool buttonTool4 = (ButtonTool)eveDataView.FindRibbonControl("btnDetails");
			if (buttonTool4 != null)
			{
				// Details are disabled in the outgoing filter except for the Elster view.
				buttonTool4.IsEnabled = (!flag || eveDataView is EveDataViewElster);
			}
		}

		/// <summary>
		/// Adds a placeholder tab whose only content is a label saying the function will be enabled
		/// later.
		/// </summary>
		private void AddFakeRibbon(string title)
		{
			RibbonTabItem item = new RibbonTabItem
			{
				Header = title,
				Visibility = Visibility.Visible
			};
			RibbonGroup ribbonGroup = new RibbonGroup
			{
				Caption = "Information"
			};
			item.RibbonGroups.Add(ribbonGroup);
			LabelTool item2 = new LabelTool
			{
				Caption = "Diese Funktionalität wird zu einem späteren Zeitpunkt freigeschaltet.",
				FontSize = 16.0
			};
			ribbonGroup.Items.Add(item2);
			xrMain.Tabs.Add(item);
		}

		/// <summary>
		/// Returns the Outlook group with this name, or creates, initialises and adds one;
		/// duplicate names make SingleOrDefault throw.
		/// </summary>
		private OutlookBarGroup GetOutlookBarGroup(XamOutlookBar outlookBar, string name, Action<OutlookBarGroup> groupInit)
		{
			OutlookBarGroup outlookBarGroup = outlookBar.Groups.SingleOrDefault((OutlookBarGroup x) => x.Name == name);
			if (outlookBarGroup == null)
			{
				outlookBarGroup = new OutlookBarGroup
				{
					Name = name
				};
				if (groupInit != null)
				{
					groupInit(outlookBarGroup);
				}
				outlookBar.Groups.Add(outlookBarGroup);
			}
			return outlookBarGroup;
		}

		/// <summary>
		/// Lazily builds and returns a group's layout: a DockPanel holding a logo grid docked at
		/// the bottom and a ScrollViewer with a StackPanel. Repeated calls reuse the existing
		/// pieces, and group content that is not a DockPanel makes the cast throw.
		/// </summary>
		private StackPanel GetGroupStackPanel(OutlookBarGroup group)
		{
			if (group == null)
			{
				return null;
			}
			DockPanel dockPanel = (DockPanel)group.Content;
			if (dockPanel == null)
			{
				dockPanel = new DockPanel();
				group.Content = dockPanel;
			}
			Grid grid = dockPanel.Children.OfType<Grid>().SingleOrDefault();
			if (grid == null)
			{
				grid = (Grid)((ControlTemplate)base.Resources["imgLogo"]).LoadContent();
				DockPanel.SetDock(grid, Dock.Bottom);
				// The logo is added before the ScrollViewer, so the ScrollViewer as the last child
				// fills the remaining space.
				dockPanel.Children.Add(grid);
			}
			ScrollViewer scrollViewer = dockPanel.Children.OfType<ScrollViewer>().SingleOrDefault();
			if (scrollViewer == null)
			{
				scrollViewer = new ScrollViewer
				{
					VerticalScrollBarVisibility = ScrollBarVisibility.Auto
				};
				dockPanel.Children.Add(scrollViewer);
			}
			StackPanel stackPanel = (StackPanel)scrollViewer.Content;
			if (stackPanel == null)
			{
				scrollViewer.Content = (stackPanel = new StackPanel());
			}
			return stackPanel;
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			// Prints the prepared report without a preview, then reloads the data.
			PrintItems(_activeDataView, preview: false, showDesigner: false, delegate(Report report)
			{
				report.PrintPrepared();
			});
			ReloadData();
		}

		private void btnQuit_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private bool ShowOptions(bool showWizard)
		{
			return ShowOptions(showWizard, null);
		}

		/// <summary>
		/// Loads the first settings row and the online sender, opens the wizard or the settings
		/// window at an optional page, and saves the settings only when the dialog returns true.
		/// Without a sender it stops with a message and returns false.
		/// </summary>
		private bool ShowOptions(bool showWizard, string pageName)
		{
			App.StartAction();
			EveSettings setting;
			AbsenderOnlineversand onlineAbsenderInfo;
			using (DbAction dbAction = new DbAction())
			{
				ISession session = dbAction.Session;
				setting = session.Query<EveSettings>().OrderBy((EveSettings x) => x.EveSettingsId).FirstOrDefault();
				onlineAbsenderInfo = Absender.GetAbsenderOnlineversandDaten(session);
				if (setting == null)
				{
					setting = new EveSettings();
				}
				// Committed before any dialog opens, so no transaction stays open while the modal
				// window is shown.
				dbAction.Transaction.Commit();
			}
			if (onlineAbsenderInfo == null)
			{
				MessageBox.Show("Kein Absender verfügbar!", "Lohnabzug", MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
			// Fills in missing Elster settings and certificate selectors so the dialogs never see
			// null parts.
			if (setting.Elster == null)
			{
				setting.Elster = new ElsterSettings();
			}
			if (setting.Elster.SignatureCertificate == null)
			{
				setting.Elster.SignatureCertificate = new CertificateSelectorSig();
			}
			if (setting.Elster.EncryptionCertificate == null)
			{
				setting.Elster.EncryptionCertificate = new CertificateSelectorEnc();
			}
			ConfigData config = new ConfigData(setting, onlineAbsenderInfo);
			Window configWindow;
			if (showWizard)
			{
				ConfigWizard configWizard;
				configWindow = (configWizard = new ConfigWizard(config, this)
				{
					Owner = this
				});
			}
			else
			{
				ConfigWindow configWindow2;
				configWindow = (configWindow2 = new ConfigWindow(config, this)
				{
					Owner = this
				});
				if (!string.IsNullOrEmpty(pageName))
				{
					configWindow2.ActivatePage(pageName);
				}
			}
			// A cancelled dialog returns false and leaves the database untouched.
			if (configWindow.ShowDialog().GetValueOrDefault())
			{
				using (DbAction dbAction2 = new DbAction())
				{
					dbAction2.Session.SaveOrUpdate(setting);
					dbAction2.Transaction.Commit();
				}
				Activate();
				return true;
			}
			return false;
		}

		private void btnOptions_Click(object sender, RoutedEventArgs e)
		{
			ShowOptions(showWizard: false);
		}

		/// <summary>
		/// Exports the active view to the Excel file the user chooses; nothing happens if the
		/// dialog is cancelled.
		/// </summary>
		private void btnExport_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Title = "EXCEL-Datei speichern unter...",
				CheckPathExists = true,
				OverwritePrompt = true,
				Filter = "EXCEL-Datei|*.xls|Alle Dateien|*.*",
				AddExtension = true
			};
			if (saveFileDialog.ShowDialog(this).GetValueOrDefault())
			{
				EveDataCommandExportToExcel eveDataCommandExportToExcel = new EveDataCommandExportToExcel();
				eveDataCommandExportToExcel.FileName = saveFileDialog.FileName;
				_activeDataView.Execute(eveDataCommandExportToExcel);
			}
		}

		/// <summary>
		/// Runs the one-time startup: user name, activation and an idle wait so the window finishes
		/// drawing before any dialog. The wizard and data loading follow, and InitComponents runs
		/// only when TryStartWizard succeeds.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			if (_firstContentRender)
			{
				_firstContentRender = false;
				SetVersion();
				ApplyDbUpdates();
				base.Dispatcher.Invoke(delegate
				{
				}, DispatcherPriority.ApplicationIdle);
				if (TryStartWizard())
				{
					InitComponents();
				}
			}
		}

		/// <summary>
		/// Sets up smart-card credentials, enforces the first-run settings wizard, loads the
		/// receiving offices and may fetch pending responses. It returns false after closing the
		/// window when first-run settings were not completed.
		/// </summary>
		private bool TryStartWizard()
		{
			App.StartAction();
			if (SubApp.Instance.IsStandAloneApp)
			{
				InitSmartCardPinDialog();
			}
			else
			{
				// When not running stand-alone, the existing credentials are wrapped and
				// remembered so the Closed handler can restore them.
				_oldCredentials = App.Eve.Credentials;
				App.Eve.Credentials = new SmartCardCredentialsDispatcher(_oldCredentials, this);
			}
			if (IsFirstApplicationRun && !ShowOptions(showWizard: true))
			{
				MessageBox.Show(this, "Die Einstellungen müssen vorgenommen worden sein, damit die Anwendung genutzt werden kann.\nDie Einstellungsdialoge erscheinen beim nächsten Programm-Start erneut.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
				Close();
				return false;
			}
			LoadReceivingOffices();
			// Responses are fetched only when both the configuration flag and the application mode
			// allow it.
			if (Quanedex.Common.DConfiguration.SysGetRueckmeldungen && Quanedex.Common.DApplicationModeInfo.IsOluempStartCommunicationAllowed)
			{
				GetAllResponses();
			}
			return true;
		}

		/// <summary>
		/// Shows a task dialog with a progress bar and a single custom button (index 0, cancel).
		/// The dialog's timer callback runs the FetchAllGkvResponses task through
		/// ReceiveKomServerResponses.
		/// </summary>
		private void GetAllResponses()
		{
			FetchAllGkvResponses fetchAllGkvResponses = new FetchAllGkvResponses();
			TaskDialogInterop.TaskDialog.Show(new TaskDialogInterop.TaskDialogOptions
			{
				Owner = this,
				Title = "Abholung der Rückmeldungen",
				MainInstruction = "Verarbeitungsbestätigungen / Rückmeldungen / Quittierungen",
				Content = "Im Folgenden wird Olümp versuchen, die auf dem Kommunikationsserver für Sie hinterlegten Verarbeitungsbestätigungen und Rückmeldungen automatisch abzuholen sowie Quittierungsdateien zu übergeben.",
				CustomButtons = new string[1]
				{
					"&Abbrechen"
				},
				MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Information,
				AllowDialogCancellation = false,
				ShowProgressBar = true,
				EnableCallbackTimer = true,
				CallbackData = fetchAllGkvResponses,
				Callback = ReceiveKomServerResponses
			});
		}

		/// <summary>
		/// Task dialog callback that starts the task when the dialog is built and shows progress on
		/// each timer tick. It closes the dialog by clicking button 0 once the task completes.
		/// </summary>
		private bool ReceiveKomServerResponses(TaskDialogInterop.IActiveTaskDialog dialog, TaskDialogInterop.VistaTaskDialogNotificationArgs args, object callbackData)
		{
			IAppTask appTask = (IAppTask)callbackData;
			bool result = false;
			switch (args.Notification)
			{
			case TaskDialogInterop.VistaTaskDialogNotification.ButtonClicked:
				if (args.ButtonIndex == 0 && appTask.Task != null && !appTask.Task.IsCompleted)
				{
					appTask.Cancel();
					// Returning true keeps the dialog open after a cancel click. The next timer
					// tick sees the completed task and clicks the button again, which then closes
					// the dialog.
					result = true;
				}
				break;
			case TaskDialogInterop.VistaTaskDialogNotification.DialogConstructed:
				appTask.Start(dialog);
				if (appTask.Task == null)
				{
					// No task was started, so the dialog closes right away.
					dialog.ClickCustomButton(0);
				}
				break;
			case TaskDialogInterop.VistaTaskDialogNotification.Destroyed:
				if (appTask.Task != null && !appTask.Task.IsCompleted)
				{
					appTask.Cancel();
				}
				break;
			case TaskDialogInterop.VistaTaskDialogNotification.Timer:
				if (appTask.Task != null)
				{
					if (appTask.Task.IsCompleted)
					{
						dialog.ClickCustomButton(0);
					}
					else
					{
						appTask.ShowProgress(dialog);
					}
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Only brings the window to the foreground.
		/// </summary>
		private void ApplyDbUpdates()
		{
			Activate();
		}

		/// <summary>
		/// Reloads the receiving offices for the sender when none are stored, or when the last load
		/// is at least 60 days old and the user agrees. Load errors are logged and explained to the
		/// user, and the records are reloaded in every case.
		/// </summary>
		private void LoadReceivingOffices()
		{
			int num;
			using (DbAction dbAction = new DbAction())
			{
				Mandant mandant = dbAction.Session.Load<Mandant>(DOffice.MandantId);
				num = (from x in dbAction.Session.Query<EveAnnahmeAgv>()
					where x.Absender == mandant.Absender
					select x).Count();
				EveDbInfo eveDbInfo = dbAction.Session.Query<EveDbInfo>().SingleOrDefault((EveDbInfo x) => x.Key == LoadAnnahmeAgv.DbInfoKey);
				if (eveDbInfo != null)
				{
					DateTime date = ((DateTime)eveDbInfo.Value).Date;
					// Only calendar dates are compared: a load yesterday at 23:59 and a check
					// today at 00:01 count as 1 day, and the prompt starts at 60.
					TimeSpan timeSpan = DateTime.Now.Date - date;
					if (timeSpan.Days >= 60 && MessageBox.Show(this, "Die Zertifikate der Annahmestellen sind veraltet. Soll die Liste der Zertifikate aller Annahmestellen jetzt aktualisiert werden?", Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
					{
						// Pretending nothing is stored forces the reload below.
						num = 0;
					}
				}
				if (num == 0 && mandant.Absender != null)
				{
					try
					{
						App.Eve.LoadAnnahmeAgv(mandant.Absender);
						// Certificate installation defaults to on when the setting is missing.
						if (Quanedex.Common.DConfiguration.GetAppBool("Oluemp", "InstallCertificates", dflt: true))
						{
							OstcCertStore ostcCertStore = new OstcCertStore(dbAction.Session, mandant.Absender);
							X509Certificate2 certificate = ostcCertStore.GetCertificate(SenderId.FromBnr(mandant.Absender.Betriebsnummer));
							ostcCertStore.EnsureStoredCertificates(certificate);
						}
					}
					catch (Exception ex)
					{
						_log.Error(ex.Message, ex);
						string text = string.Format("Beim Laden der Annahmestellen-Zertifikate aus dem Internet ist folgender Fehler aufgetreten:\n{0}\n\nBitte gehen Sie in die Krankenkassen-Einstellungen und lassen sich die Liste mit allen Annahmestellen-Zertifikaten anzeigen. Aktualisieren Sie bitte die Liste entweder per Internet oder per Datei.\nDie entsprechende Datei haben Sie in der Antwort der Zertifikatsanforderung von der ITSG erhalten. Alternativ können Sie die Datei von der ITSG-Webseite herunterladen.\n\nDie Krankenassen-Zertifikate sind zwingend notwendig, wenn Sie SV-Meldungen versenden wollen.", ex.Message);
						MessageBox.Show(this, text, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
			}
			LoadMeldeDaten();
		}

		/// <summary>
		/// Smart-card PIN dialogs run through the application dispatcher and get this window as
		/// owner.
		/// </summary>
		private void InitSmartCardPinDialog()
		{
			App.Eve.Credentials = new SmartCardCredentials(Application.Current.Dispatcher, delegate(Window dlg)
			{
				dlg.Owner = this;
			});
		}

		/// <summary>
		/// Unlike btnExportPdf_Click, this asks for a file name first and exports the report there
		/// with a progress display.
		/// </summary>
		private void btnExportPDF_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			SaveFileDialog dlg = new SaveFileDialog
			{
				Title = "PDF-Datei speichern unter...",
				CheckPathExists = true,
				OverwritePrompt = true,
				Filter = "PDF-Datei|*.pdf|Alle Dateien|*.*",
				AddExtension = true
			};
			if (dlg.ShowDialog(this).GetValueOrDefault())
			{
				PrintItems(_activeDataView, preview: true, showDesigner: false, delegate(Report report)
				{
					PDFExport export = new PDFExport
					{
						AllowCopy = true,
						AllowOpenAfter = true,
						AllowPrint = true,
						ShowProgress = true
					};
					report.Export(export, dlg.FileName);
				});
			}
		}

		/// <summary>
		/// Opens the settings window on its general page; the next two handlers open the health
		/// insurance and Elster pages.
		/// </summary>
		private void btnOptionsGeneric_Click(object sender, RoutedEventArgs e)
		{
			ShowOptions(showWizard: false, "Allgemein");
		}

		private void btnOptionsSV_Click(object sender, RoutedEventArgs e)
		{
			ShowOptions(showWizard: false, "Krankenkassen");
		}

		private void btnOptionsElster_Click(object sender, RoutedEventArgs e)
		{
			ShowOptions(showWizard: false, "Elster");
		}

		/// <summary>
		/// Rebuilds the Outlook bar from the allowed views. Filters are grouped by sub-group
		/// caption, optional grey headers and indented buttons are added, and groups left without
		/// buttons are hidden.
		/// </summary>
		private void RebuildOutlookBar(Predicate<string> createSubGroupsForGroup, Predicate<IEveDataView> isAllowed, bool isFirstRibbonTabItem)
		{
			foreach (OutlookBarGroup group in xobMenu.Groups)
			{
				StackPanel groupStackPanel = GetGroupStackPanel(group);
				foreach (Grid item in groupStackPanel.Children.OfType<Grid>())
				{
					foreach (RadioButtonTool item2 in item.Children.OfType<RadioButtonTool>())
					{
						// Buttons are unchecked and removed from their old grids before being
						// re-added, since a WPF element can have only one parent. Afterwards no
						// filter counts as selected until SetFilterForActiveGroup picks one.
						item2.IsChecked = false;
					}
					item.Children.Clear();
				}
				groupStackPanel.Children.Clear();
			}
			Dictionary<string, List<KeyValuePair<IEveDataView, EveDataViewGroupFilter>>> dictionary = new Dictionary<string, List<KeyValuePair<IEveDataView, EveDataViewGroupFilter>>>();
			foreach (IEveDataView item3 in _dataViews.Where((IEveDataView x) => isAllowed(x)))
			{
				foreach (EveDataViewGroupFilter groupFilter in item3.GroupFilters)
				{
					EveDataViewOutlookGroupBehaviour outlookGroupBehaviour = item3.GetOutlookGroupBehaviour(isFirstRibbonTabItem, groupFilter);
					if ((outlookGroupBehaviour & EveDataViewOutlookGroupBehaviour.Ignore) != EveDataViewOutlookGroupBehaviour.Ignore)
					{
						// The key is the filter's sub-group caption, or an empty string when the
						// view asks for no sub-group or the caption is null; filters flagged
						// Ignore are left out.
						string content = (((outlookGroupBehaviour & EveDataViewOutlookGroupBehaviour.NoSubGroup) == 0) ? (groupFilter.SubGroupName ?? string.Empty) : string.Empty);
						if (!dictionary.ContainsKey(content))
						{
							dictionary[content] = new List<KeyValuePair<IEveDataView, EveDataViewGroupFilter>>();
						}
						dictionary[content].Add(new KeyValuePair<IEveDataView, EveDataViewGroupFilter>(item3, groupFilter));
					}
				}
			}
			foreach (KeyValuePair<string, List<KeyValuePair<IEveDataView, EveDataViewGroupFilter>>> item4 in dictionary)
			{
				string key = item4.Key;
				// One grey header per distinct GroupId, but only where sub-groups are wanted for
				// that group and the caption is not blank.
				foreach (string item5 in from x in item4.Value.Select((KeyValuePair<IEveDataView, EveDataViewGroupFilter> x) => x.Value.GroupId).Distinct()
					where createSubGroupsForGroup(x)
					where !string.IsNullOrWhiteSpace(key)
					select x)
				{
					OutlookBarGroup outlookBarGroup = GetOutlookBarGroup(xobMenu, item5, null);
					StackPanel groupStackPanel2 = GetGroupStackPanel(outlookBarGroup);
					Label item2 = new Label
					{
						Content = key,
						Background = Brushes.LightGray
					};
					groupStackPanel2.Children.Add(item2);
				}
				foreach (EveDataViewGroupFilter item6 in item4.Value.Select((KeyValuePair<IEveDataView, EveDataViewGroupFilter> x) => x.Value))
				{
					bool createSubGroup = createSubGroupsForGroup(item6.GroupId) && !string.IsNullOrWhiteSpace(key);
					OutlookBarGroup outlookBarGroup2 = GetOutlookBarGroup(xobMenu, item6.GroupId, null);
					StackPanel groupStackPanel3 = GetGroupStackPanel(outlookBarGroup2);
					Grid grid = new Grid();
					grid.ColumnDefinitions.Add(new ColumnDefinition
					{
						Width = GridLength.Auto
					});
					grid.ColumnDefinitions.Add(new ColumnDefinition
					{
						Width = new GridLength(1.0, GridUnitType.Star)
					});
					// A sub-grouped button is indented by a four-space label in column 0 and sits
					// in column 1; otherwise it spans both columns.
					if (createSubGroup)
					{
						grid.Children.Add(new Label
						{
							Content = new string(' ', 4)
						});
						Grid.SetColumn(item6.MenuButton, 1);
						Grid.SetColumnSpan(item6.MenuButton, 1);
					}
					else
					{
						Grid.SetColumn(item6.MenuButton, 0);
						Grid.SetColumnSpan(item6.MenuButton, 2);
					}
					string name = outlookBarGroup2.Name;
					// Sharing the Outlook group's name as GroupName makes the buttons of one group
					// mutually exclusive.
					item6.MenuButton.GroupName = name;
					grid.Children.Add(item6.MenuButton);
					groupStackPanel3.Children.Add(grid);
				}
			}
			foreach (OutlookBarGroup item7 in xobMenu.Groups)
			{
				// A group stays visible only if at least one of its grids holds a radio button.
				bool flag = GetGroupStackPanel(item7).Children.OfType<Grid>().Count((Grid x) => x.Children.OfType<RadioButtonTool>().Count() != 0) != 0;
				item7.Visibility = (flag ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		/// <summary>
		/// Swaps the active filter's view control into gridContent, moves the selection handler
		/// from the old grid to the new one, and loads the data. Every view control is expected to
		/// contain a XamDataGrid named xdgData.
		/// </summary>
		private void ShowViewControl()
		{
			if (_activeDataView == null)
			{
				return;
			}
			Control control = gridContent.Children.OfType<UserControl>().FirstOrDefault();
			if (control != null)
			{
				((XamDataGrid)control.FindName("xdgData")).SelectedItemsChanged -= xdgData_SelectedItemsChanged;
			}
			UserControl viewControl = _activeDataView.ActiveFilter.ViewControl;
			gridContent.Children.Clear();
			if (viewControl != null)
			{
				gridContent.Children.Add(viewControl);
				((XamDataGrid)viewControl.FindName("xdgData")).SelectedItemsChanged += xdgData_SelectedItemsChanged;
			}
			_activeDataView.ActiveFilter.ViewControl.Visibility = Visibility.Visible;
			_activeDataView.Execute(new EveDataCommandLoadData());
		}

		/// <summary>
		/// Every selection change recomputes the ribbon buttons for the active view.
		/// </summary>
		private void xdgData_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
		{
			if (xrMain.SelectedTab != null && _activeDataView != null)
			{
				UpdateRibbonButtons(xrMain.SelectedTab, _activeDataView, _activeDataView.ActiveFilter);
			}
		}

		/// <summary>
		/// On a user tab change, rebuilds the Outlook bar for the new tab and then picks the filter
		/// of the selected group. A tab change made by FilterChecked only re-picks the filter.
		/// </summary>
		private void xrMain_RibbonTabItemSelected(object sender, Infragistics.Windows.Ribbon.Events.RibbonTabItemSelectedEventArgs e)
		{
			if (e.NewSelectedRibbonTabItem == null)
			{
				return;
			}
			if (!_ribbonTabChangedByMenu)
			{
				bool isFirstRibbonTabItem = e.NewSelectedRibbonTabItem == xrMain.Tabs[0];
				bool flag = true;
				if (_dataViewForRibbon.ContainsKey(e.NewSelectedRibbonTabItem))
				{
					// A view's own tab shows only that view and uses sub-group headers only for
					// grpShowAll. The first tab, when unmapped, shows every view with sub-groups
					// everywhere, and any other tab shows nothing.
					RebuildOutlookBar((string x) => x == "grpShowAll", (IEveDataView x) => x == _dataViewForRibbon[e.NewSelectedRibbonTabItem], isFirstRibbonTabItem);
				}
				else if (e.NewSelectedRibbonTabItem == xrMain.Tabs[0])
				{
					RebuildOutlookBar((string x) => true, (IEveDataView x) => true, isFirstRibbonTabItem);
				}
				else
				{
					RebuildOutlookBar((string x) => false, (IEveDataView x) => false, isFirstRibbonTabItem);
				}
				// The first Outlook group is shown only when it has content; the bar must hold at
				// least two groups, because the first tab selects the second one.
				StackPanel groupStackPanel = GetGroupStackPanel(xobMenu.Groups[0]);
				if (flag && groupStackPanel.Children.Count != 0)
				{
					xobMenu.Groups[0].Visibility = Visibility.Visible;
				}
				else
				{
					xobMenu.Groups[0].Visibility = Visibility.Collapsed;
				}
				if (isFirstRibbonTabItem)
				{
					xobMenu.SelectedGroup = xobMenu.Groups[1];
				}
				else
				{
					xobMenu.SelectedGroup = xobMenu.Groups.FirstOrDefault((OutlookBarGroup x) => x.Visibility == Visibility.Visible);
				}
			}
			try
			{
				SetFilterForActiveGroup();
			}
			finally
			{
				// Always reset, so the next user tab change rebuilds the bar again.
				_ribbonTabChangedByMenu = false;
			}
		}

		/// <summary>
		/// Activates the checked filter button of the selected Outlook group, or checks the first
		/// one when none is checked. It returns true only in that second case, where checking
		/// raises Checked and FilterChecked already did the full refresh.
		/// </summary>
		private bool SetFilterForActiveGroup()
		{
			_visibleGroupFilters.Clear();
			bool result = false;
			if (xobMenu.SelectedGroup == null)
			{
				// Without a group or any button, the content area is emptied.
				if (gridContent != null)
				{
					gridContent.Children.Clear();
				}
				return result;
			}
			List<RadioButtonTool> list = (from x in GetGroupStackPanel(xobMenu.SelectedGroup).Children.OfType<Grid>().SelectMany((Grid x) => x.Children.OfType<RadioButtonTool>())
				select x).ToList();
			RadioButtonTool radioButtonTool = list.FirstOrDefault((RadioButtonTool x) => x.IsChecked.GetValueOrDefault());
			if (radioButtonTool == null)
			{
				radioButtonTool = list.FirstOrDefault();
				if (radioButtonTool != null)
				{
					radioButtonTool.IsChecked = true;
					result = true;
				}
				else
				{
					if (gridContent != null)
					{
						gridContent.Children.Clear();
					}
					return result;
				}
			}
			// A button not registered through AddDataView leaves the active view unchanged.
			if (_dataViewFilterForMenuButton.ContainsKey(radioButtonTool))
			{
				_activeDataView = _dataViewForMenuButton[radioButtonTool];
				_activeDataView.ActiveFilter = _dataViewFilterForMenuButton[radioButtonTool];
				_visibleGroupFilters = (from x in list
					where _dataViewFilterForMenuButton.ContainsKey(x)
					select x).ToDictionary((RadioButtonTool x) => _dataViewFilterForMenuButton[x], (RadioButtonTool x) => _dataViewForMenuButton[x]);
				UpdateVisibleGroupFilterCaptions();
			}
			return result;
		}

		/// <summary>
		/// Runs each visible filter's LoadData delegate with the filter temporarily made its view's
		/// active filter, and restores the previous filter even when LoadData throws.
		/// </summary>
		private void UpdateVisibleGroupFilterCaptions()
		{
			foreach (KeyValuePair<EveDataViewGroupFilter, IEveDataView> visibleGroupFilter in _visibleGroupFilters)
			{
				EveDataViewGroupFilter key = visibleGroupFilter.Key;
				IEveDataView value = visibleGroupFilter.Value;
				if (key.LoadData != null)
				{
					EveDataViewGroupFilter activeFilter = value.ActiveFilter;
					try
					{
						value.ActiveFilter = key;
						key.LoadData(key, arg2: true);
					}
					finally
					{
						value.ActiveFilter = activeFilter;
					}
				}
			}
		}

		/// <summary>
		/// When SetFilterForActiveGroup did not check a new button, no Checked event fires. After
		/// an idle wait FilterChecked is called directly, so the view is still refreshed.
		/// </summary>
		private void xobMenu_SelectedGroupChanged(object sender, RoutedEventArgs e)
		{
			bool flag = SetFilterForActiveGroup();
			if (_activeDataView != null)
			{
				base.Dispatcher.Invoke(delegate
				{
				}, DispatcherPriority.ApplicationIdle);
				if (!flag)
				{
					FilterChecked(_activeDataView, _activeDataView.ActiveFilter, _activeDataView.ActiveFilter.MenuButton, new RoutedEventArgs());
				}
			}
		}

		/// <summary>
		/// Asks the active view whether its selected items can be deleted in the current filter;
		/// the view fills in CanDelete and the dialog texts.
		/// </summary>
		private EveDataCommandQueryDeleteInformation QueryDeleteInfo()
		{
			EveDataCommandQueryDeleteInformation eveDataCommandQueryDeleteInformation = new EveDataCommandQueryDeleteInformation
			{
				DataItems = _activeDataView.GetSelectedItems().ToList(),
				IsOutgoing = IsOutgoing(_activeDataView.ActiveFilter)
			};
			_activeDataView.Execute(eveDataCommandQueryDeleteInformation);
			return eveDataCommandQueryDeleteInformation;
		}

		/// <summary>
		/// Deletes after confirmation with the view's QueryMessage, then shows the summary and
		/// reloads.
		/// </summary>
		private void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			App.StartAction();
			EveDataCommandQueryDeleteInformation eveDataCommandQueryDeleteInformation = QueryDeleteInfo();
			if (eveDataCommandQueryDeleteInformation.CanDelete && MessageBox.Show(this, eveDataCommandQueryDeleteInformation.QueryMessage, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
			{
				List<RecordInfo> recordInfoItems = DeleteItems(_activeDataView, eveDataCommandQueryDeleteInformation);
				ShowProgressResult(eveDataCommandQueryDeleteInformation.SuccessMessage, recordInfoItems);
				ReloadData();
			}
		}

		/// <summary>
		/// Deletes the selected records one command at a time behind a modal Progress dialog and
		/// stops at the first failure. Records come from _activeDataView's selection, not from
		/// info.DataItems.
		/// </summary>
		private List<RecordInfo> DeleteItems(IEveDataView eveDataView, EveDataCommandQueryDeleteInformation info)
		{
			List<EveMeldeDaten> records = _activeDataView.GetSelectedItems().Cast<EveMeldeDaten>().ToList();
			List<RecordInfo> recordInfoItems = new List<RecordInfo>();
			bool firstPaint = true;
			Progress progress = new Progress();
			progress.SetInfo(info.InfoText);
			progress.Owner = this;
			progress.ContentRendered += delegate(object s, EventArgs e)
			{
				if (firstPaint)
				{
					firstPaint = false;
					ProgressStarted((Progress)s, records, delegate(EveMeldeDaten record)
					{
						try
						{
							EveDataCommandDelete command = new EveDataCommandDelete
							{
								Info = info,
								DataItems = new List<EveMeldeDaten>
								{
									record
								}
							};
							eveDataView.Execute(command);
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, ignored: false));
							return true;
						}
						catch (Exception e2)
						{
							recordInfoItems.Add(new RecordInfo(record, RecordSource.Sent, e2));
							return false;
						}
					});
				}
			};
			progress.ShowDialog();
			return recordInfoItems;
		}

		/// <summary>
		/// Places the help button resource in the tab strip after the tabs. The Parent check keeps
		/// it from being added twice when Loaded fires again, because an element can have only one
		/// parent.
		/// </summary>
		private void xrMain_Loaded(object sender, RoutedEventArgs e)
		{
			if (!(Infragistics.Windows.Utilities.GetDescendantFromType(xrMain, typeof(XamTabControl), true) is XamTabControl xamTabControl))
			{
				return;
			}
			ButtonTool element = (ButtonTool)base.Resources["btnHelp"];
			if (element.Parent != null)
			{
				return;
			}
			try
			{
				StackPanel stackPanel = new StackPanel
				{
					Orientation = Orientation.Horizontal
				};
				stackPanel.Children.Add(element);
				xamTabControl.PostTabItemContent = stackPanel;
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Opens the help file next to the executable through the Windows Forms help viewer.
		/// </summary>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			Uri uri = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oluemp.chm"));
			System.Windows.Forms.Help.ShowHelp(null, uri.ToString());
		}

		/// <summary>
		/// Shift tracking for btnPreview_Click; both Shift keys count.
		/// </summary>
		private void XamRibbonWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
			{
				_shiftPressed = false;
			}
		}

		private void XamRibbonWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
			{
				_shiftPressed = true;
			}
		}

		/// <summary>
		/// Returns the first registered view of type T, searching _moduleDataViews before
		/// InitComponents has filled _dataViews, and a new T when none matches. For example,
		/// SendAll before startup gets the module list's all-records view.
		/// </summary>
		private T GetDataViewFor<T>() where T : class, IEveDataView, new()
		{
			foreach (IEveDataView item in (_dataViews.Count == 0) ? _moduleDataViews : _dataViews)
			{
				if (item is T result)
				{
					return result;
				}
			}
			return new T();
		}

		/// <summary>
		/// Appends entries to an XML log by loading the existing file, rewriting it with the old
		/// root's content and then the new entries. An existing file that fails to load is treated
		/// as an empty log, and its previous content is lost.
		/// </summary>
		private void WriteLogFile(IList<RecordInfo> recordInfoItems, string outputFileName)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// No resolver, so loading never fetches DTDs or other external resources.
			xmlDocument.XmlResolver = null;
			if (File.Exists(outputFileName))
			{
				try
				{
					xmlDocument.Load(outputFileName);
				}
				catch
				{
					xmlDocument.LoadXml("<?xml version='1.0'?><log />");
				}
			}
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t"
			};
			// XmlWriter.Create overwrites the file, which is why the old content was loaded first.
			using (XmlWriter xmlWriter = XmlWriter.Create(outputFileName, settings))
			{
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("log");
				if (xmlDocument.DocumentElement != null)
				{
					string innerXml = xmlDocument.DocumentElement.InnerXml;
					xmlWriter.WriteRaw(innerXml);
				}
				WriteLogFile(recordInfoItems, xmlWriter);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Close();
			}
		}

		/// <summary>
		/// Writes one entry per EveMeldeDaten result with status and source as integers. For
		/// example, a receive still waiting for an answer gives status "-1" and source "1".
		/// </summary>
		private void WriteLogFile(IList<RecordInfo> recordInfoItems, XmlWriter output)
		{
			foreach (RecordInfo item in recordInfoItems.Where((RecordInfo x) => x.Record is EveMeldeDaten))
			{
				EveMeldeDaten eveMeldeDaten = (EveMeldeDaten)item.Record;
				output.WriteStartElement("entry");
				output.WriteAttributeString("name", eveMeldeDaten.DateiName);
				output.WriteAttributeString("number", eveMeldeDaten.DateiNummer);
				output.WriteAttributeString("type", eveMeldeDaten.VerfahrensKuerzel.ToString());
				output.WriteAttributeString("status", XmlConvert.ToString((int)item.Status));
				output.WriteAttributeString("source", XmlConvert.ToString((int)item.Source));
				output.WriteElementString("message", item.Message ?? string.Empty);
				output.WriteEndElement();
			}
		}

		/// <summary>
		/// Puts back the credentials saved by TryStartWizard.
		/// </summary>
		private void XamRibbonWindow_Closed_1(object sender, EventArgs e)
		{
			App.Eve.Credentials = _oldCredentials;
		}
	}
}
