/*
 * Shows AAG reporting data in a ribbon-driven view with three lists: outgoing messages, sent
 * messages and received protocols. The constructor detaches a ribbon tab, creates two sets of
 * group filters over three shared view controls, and hooks grid, range and text events. Checking a
 * ribbon radio button sets ActiveFilter, whose LoadData delegate applies the date range and search
 * text read from that filter's control, then its own predicate, and binds the result to the
 * control's grid. Execute dispatches command objects by exact type; the query handlers fill in
 * fields on the command (CanSend, CanDelete, QueryMessage, InfoText), and callers read those
 * fields back before acting.
 */
using Quanedex.Entities;
using Eve;
using Eve.Uebertragung.ExtraSvMeldung;
using FastReport;
using NHibernate.Linq;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Ribbon;
using QUANEDEX.Olump.Communication.DeuvMessagesControls;
using QUANEDEX.Olump.Communication.AagMessagesControls;

namespace QUANEDEX.Olump.DataViews
{
	public class EveDataViewAag : IEveDataView
	{
		/// <summary>
		/// Null until a menu button is checked. Until then ApplyViewFilters, ActiveGrid,
		/// IsAllSelected and GetSelectedItems return early with unfiltered, null, false or empty
		/// results.
		/// </summary>
		private EveDataViewGroupFilter _ActiveFilter;
		/// <summary>
		/// Both captions receive the same text in CreateGroupFilters(). That text is the base for
		/// the button captions, where counts are appended, and the noun used in every confirmation
		/// message.
		/// </summary>
		private string _MenuOutgoingAagCaption;
		private string _MenuProtocolsAagCaption;
		/// <summary>
		/// Kept after its tab is detached so that FindRibbonControl can still resolve names in the
		/// AagRibbon's scope.
		/// </summary>
		private XamRibbon _Ribbon;
		private RibbonTabItem _RibbonTab;
		/// <summary>
		/// CanDelete is further narrowed in QueryDeleteConfirmation to outgoing lists only.
		/// </summary>
		private EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities { CanSend = true, CanReceive = true, CanDelete = true };
		/// <summary>
		/// Each of these three control instances is shared by two group filters (the specific group
		/// and the grpShowAll entry), so both filters of a pair work on the same grid.
		/// </summary>
		private OutgoingAag _OutgoingAag = new OutgoingAag();
		private SentAag _SentAag = new SentAag();
		private ProtocolsHealthInsuranceFromDb _ProtocolsHealthInsurance = new ProtocolsHealthInsuranceFromDb();
		private List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();
		
		/// <summary>
		/// The controls already exist from the field initializers, so the event wiring can run
		/// last. The initial caption counts in CreateGroupFilters run while ActiveFilter is still
		/// null, so they ignore range and text filters.
		/// </summary>
		public EveDataViewAag()
		{
			CreateRibbonTab();
			CreateGroupFilters();
			AttachToViewControlEvents();
		}

		#region "Private helpers"

		/// <summary>
		/// Matches the two protocol filters built by CreateGroupFilters(): the one in grpProtocol
		/// and the grpShowAll entry named "Protokolle".
		/// </summary>
		private bool IsProtocol(EveDataViewGroupFilter groupFilter)
		{
			if (groupFilter == null)
				return false;

			return groupFilter.GroupId == "grpProtocol"
				|| (groupFilter.GroupId == "grpShowAll" && groupFilter.SubGroupName == "Protokolle");
		}

		/// <summary>
		/// Recognises the two outgoing filters. GroupId is read directly, so callers must pass a
		/// non-null filter.
		/// </summary>
		private bool IsOutgoing(EveDataViewGroupFilter filter)
		{
			return filter.GroupId == "grpOutgoing"
				|| (filter.GroupId == "grpShowAll" && filter.SubGroupName == "Postausgang");
		}

		/// <summary>
		/// cmbRange and xdgData must exist by these names, because the handlers are attached
		/// without a null check; only txtFilter is optional. Range and text events come only from
		/// the sent-list control, and the grid event comes only from the outgoing grid, yet each
		/// handler reloads whichever filter is active.
		/// </summary>
		private void AttachToViewControlEvents()
		{
			var cmbRange = (ComboBox)_SentAag.FindName("cmbRange");
			cmbRange.SelectionChanged += cmbRange_SelectionChanged;
			var xdgData = (Infragistics.Windows.DataPresenter.XamDataGrid)_OutgoingAag.FindName("xdgData");
			xdgData.RecordsDeleting += xdgData_RecordsDeleting;
			var txtFilter = (TextBox)_SentAag.FindName("txtFilter");
			if (txtFilter != null)
			{
				txtFilter.TextChanged += txtFilter_TextChanged;
			}
		}

		/// <summary>
		/// Builds a delete query from the current selection, with no selection counting as all, and
		/// passes it through Execute to QueryDeleteConfirmation. After the user confirms, it
		/// deletes the records carried by the event and reloads the active list. Declining, or a
		/// refusal from the query, cancels the grid deletion.
		/// </summary>
		void xdgData_RecordsDeleting(object sender, Infragistics.Windows.DataPresenter.Events.RecordsDeletingEventArgs e)
		{
			var cmdQueryDelete = new Olump.DataCommand.EveDataCommandQueryDeleteInformation
			{
				DataItems = GetSelectedItems(true).ToList(),
				IsOutgoing = this.IsOutgoing(this.ActiveFilter),
			};

			Execute(cmdQueryDelete);

			if (cmdQueryDelete.CanDelete)
			{
				// Frage den Anwender, ob er wirklich löschen will
				var res = MessageBox.Show(Window.GetWindow((DependencyObject)sender), cmdQueryDelete.QueryMessage, Olump.Properties.Resources.AppTitle, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
				if (res == System.Windows.MessageBoxResult.Yes)
				{
					// The deleted rows come from e.Records rather than from the query's DataItems,
					// so the question may name all items while only the event's records are
					// removed. Each DataItem must be an EveMeldeDaten, or Cast throws.
					var daten = e.Records.Cast<DataRecord>().Select(x => (object)x.DataItem).Cast<EveMeldeDaten>().ToList();
					Delete(new Olump.DataCommand.EveDataCommandDelete
					{
						DataItems = daten,
					});
					// Passing false re-reads the grid data and updates the button caption count
					// after the deletion.
					this._ActiveFilter.LoadData(this._ActiveFilter, false);
				}
				else
				{
					e.Cancel = true;
				}
			}
			else
			{
				e.Cancel = true;
			}

			// Ich mache das nochmals explizit falls in Ordnungsregeln die Prompt-Messages eingeschaltet werden
			e.DisplayPromptMessage = false;
			// Marking the event handled tells the grid that this handler has dealt with the
			// deletion.
			e.Handled = true;
		}

		/// <summary>
		/// Reloads with the newly selected range; ApplyViewFilters reads the combo's selected Tag.
		/// </summary>
		private void cmbRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ActiveFilter.LoadData(ActiveFilter, false);
		}

		/// <summary>
		/// Every keystroke triggers a full database reload with the current search text.
		/// </summary>
		private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
		{
			ActiveFilter.LoadData(ActiveFilter, false);
		}

		/// <summary>
		/// Matches by reference against the radio buttons created in CreateGroupFilters. A sender
		/// that is not one of them throws KeyNotFoundException.
		/// </summary>
		private EveDataViewGroupFilter GetFilterForSender(object sender)
		{
			foreach (var item in _GroupFilters)
			{
				if (item.MenuButton == sender)
				{
					return item;
				}
			}
			throw new KeyNotFoundException();
		}

		/// <summary>
		/// Only stores the new filter; the active list is reloaded by the range, text or load
		/// commands.
		/// </summary>
		private void _Menu_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			ActiveFilter = GetFilterForSender(sender);
		}

		/// <summary>
		/// Creates three radio buttons and appends three filters to _GroupFilters in the order
		/// outgoing, sent, protocols. Captions are copied from the fields at this point, so they
		/// must be set beforehand. The outgoing and sent filters use FilterData with LoadData; the
		/// protocol filter uses FilterMessages with LoadProtocol.
		/// </summary>
		private void CreateGroupFilters(
			string groupIdOutgoing,
			string subGroupNameOutgoing,
			string groupIdSent,
			string subGroupNameSent,
			string groupIdProtocols,
			string subGroupNameProtocols
		)
		{
			var tool1 = new RadioButtonTool
			{
				Caption = _MenuOutgoingAagCaption,
			};
			tool1.Checked += _Menu_Checked;
			var tool2 = new RadioButtonTool
			{
				Caption = _MenuOutgoingAagCaption,
			};
			tool2.Checked += _Menu_Checked;
			var tool3 = new RadioButtonTool
			{
				Caption = _MenuProtocolsAagCaption,
			};
			tool3.Checked += _Menu_Checked;

			// The lambdas ignore their filter argument, and the query methods ignore rowCount;
			// only the query passes through.
			_GroupFilters.Add(new EveDataViewGroupFilter
			{
				GroupId = groupIdOutgoing,
				SubGroupName = subGroupNameOutgoing,
				MenuButton = tool1,
				ViewControl = this._OutgoingAag,
				FilterData = (dataViewFilter, query, rowCount) => LoadDataOutgoingAag(query, rowCount),
				LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption),
			});
			_GroupFilters.Add(new EveDataViewGroupFilter
			{
				GroupId = groupIdSent,
				SubGroupName = subGroupNameSent,
				MenuButton = tool2,
				ViewControl = this._SentAag,
				FilterData = (dataViewFilter, query, rowCount) => LoadDataSentAag(query, rowCount),
				LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption),
			});
			// This filter sets FilterMessages and leaves FilterData unset, so it must only ever be
			// loaded through LoadProtocol.
			_GroupFilters.Add(new EveDataViewGroupFilter
			{
				GroupId = groupIdProtocols,
				SubGroupName = subGroupNameProtocols,
				MenuButton = tool3,
				ViewControl = this._ProtocolsHealthInsurance,
				FilterMessages = (dataViewFilter, query, rowCount) => LoadDataProtocolsHealthInsuranceAag(query, rowCount),
				LoadData = (dataViewFilter, updateCaption) => LoadProtocol(dataViewFilter, updateCaption),
			});
		}

		private void CreateGroupFilters()
		{
			// Both captions must be set before the calls below, because each radio button copies
			// its caption when created.
			_MenuOutgoingAagCaption = _MenuProtocolsAagCaption = "Erstattungen U1/U2";
			CreateGroupFilters(
				"grpOutgoing", "Erstattungen U1/U2",
				"grpSent", "Erstattungen U1/U2",
				"grpProtocol", "Erstattungen U1/U2"
				);
			// The second set lives under grpShowAll, with the subgroup names that IsOutgoing and
			// IsProtocol test for.
			CreateGroupFilters(
				"grpShowAll", "Postausgang",
				"grpShowAll", "Gesendete Daten",
				"grpShowAll", "Protokolle"
				);
			// Loads the initial caption counts. LoadProtocol returns at once in caption-only mode,
			// so the protocol buttons keep their bare caption.
			foreach (var item in _GroupFilters)
			{
				item.LoadData(item, true);
			}

		}

		/// <summary>
		/// Outgoing means AAG with status Bereitgestellt or Fehlerhaft.
		/// </summary>
		private IQueryable<EveMeldeDaten> LoadDataOutgoingAag(IQueryable<EveMeldeDaten> query, bool rowCount)
		{
			return query
				.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.AAG)
				.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft);
		}

		/// <summary>
		/// Sent covers the other AAG statuses except Undefiniert. An AAG record with a defined
		/// status therefore appears in exactly one of the outgoing or sent lists.
		/// </summary>
		private IQueryable<EveMeldeDaten> LoadDataSentAag(IQueryable<EveMeldeDaten> query, bool rowCount)
		{
			return query
				.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.AAG)
				.Where(x => x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt)
				.Where(x => x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft)
				.Where(x => x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert);
		}

		/// <summary>
		/// Keeps only protocols whose Method is Recv1.
		/// </summary>
		private IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceAag(IQueryable<EveMessageProtocol> query, bool rowCount)
		{
			return query
				.Where(x => x.Method == EveMessageProtocolMethod.Recv1);
		}

		/// <summary>
		/// Takes the first tab of a fresh AagRibbon and removes it from that ribbon, so it has no
		/// parent and can be placed in another ribbon through GetRibbonTab.
		/// </summary>
		private void CreateRibbonTab()
		{
			var ribbon = new AagRibbon();
			_Ribbon = ribbon.xamRibbon;
			_RibbonTab = _Ribbon.Tabs[0];
			ribbon.xamRibbon.Tabs.Remove(_RibbonTab);
		}

		/// <summary>
		/// True when nothing is selected (no records and no cells) and the caller allows that to
		/// mean all, or when the selected record count equals the number of EveMeldeDaten in
		/// DataSource. Example: five items with five selected gives true. An empty DataSource with
		/// no selection gives 0 == 0, which is also true, even when allowNoneSelectedAsAllSelected
		/// is false.
		/// </summary>
		private bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
		{
			if (ActiveGrid == null)
				return false;

			return (
					(ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0)
					&& allowNoneSelectedAsAllSelected
				) || (
					ActiveGrid.DataSource != null
					&& ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count()
				);
		}

		/// <summary>
		/// Dispatch compares exact types, so subclasses of these commands match no branch. Unknown
		/// commands are ignored, and the checks are independent ifs rather than else-ifs.
		/// </summary>
		public void Execute(Olump.DataCommand.IEveDataCommand command)
		{
			// *** Daten aktualisieren
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandLoadData))
			{
				ActiveFilter.LoadData(ActiveFilter, false);
			}

			// *** Nachfragen des Sendens
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandQuerySendInformation))
			{
				var cmd = (Olump.DataCommand.EveDataCommandQuerySendInformation)command;
				QuerySendConfirmation(cmd);
			}

			// *** Nachfragen des Übernehmens
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandQueryReceiveInformation))
			{
				var cmd = (Olump.DataCommand.EveDataCommandQueryReceiveInformation)command;
				QueryReceiveConfirmation(cmd);
			}

			// *** Daten senden
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandSend))
			{
				var cmd = (Olump.DataCommand.EveDataCommandSend)command;
				Send(cmd);
			}

			// *** Daten übernehmen
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandReceive))
			{
				var cmd = (Olump.DataCommand.EveDataCommandReceive)command;
				Receive(cmd);
			}

			// *** Nachfragen des Löschens
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandQueryDeleteInformation))
			{
				var cmd = (Olump.DataCommand.EveDataCommandQueryDeleteInformation)command;
				QueryDeleteConfirmation(cmd);
			}

			// *** Daten löschen
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandDelete))
			{
				var cmd = (Olump.DataCommand.EveDataCommandDelete)command;
				Delete(cmd);
			}

			// *** Daten drucken
			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandPrint))
			{
				var cmd = (Olump.DataCommand.EveDataCommandPrint)command;
				Print(cmd);
			}

			if (command.GetType() == typeof(Olump.DataCommand.EveDataCommandQueryTransferDetails))
			{
				var cmdQueryTransferDetails = (Olump.DataCommand.EveDataCommandQueryTransferDetails)command;
				QueryTransferDetails(cmdQueryTransferDetails);
			}
		} // Execute

		/// <summary>
		/// Appends the detail text for the message's sending to cmd.InfoText, which the caller must
		/// supply as non-null.
		/// </summary>
		private void QueryTransferDetails(Olump.DataCommand.EveDataCommandQueryTransferDetails cmd)
		{
			var item = (EveMeldeDaten)cmd.DataItem;
			SvDetails details = App.Eve.EveGetSvDetails(item.DatenSendung.EveDatenSendungId);
			cmd.InfoText.Blocks.Add(new Paragraph(new Run(details.Document)));
		}

		/// <summary>
		/// Only sendings with status Gesendet are processed; any other status returns silently.
		/// Both the status request and Send go through EveSvSend with the sending id.
		/// </summary>
		private void Receive(Olump.DataCommand.EveDataCommandReceive cmd)
		{
			var item = (EveMeldeDaten)cmd.DataItem;

			if (item.DatenSendung.VersandStatus != EveVersandStatus.Gesendet)
				return;

			EveDataViewAll.ValidateItsgCert(item);
			App.Eve.EveSvSend(item.DatenSendung.EveDatenSendungId);
		}

		/// <summary>
		/// Protocol lists print nothing. Any procedure other than AAG throws.
		/// </summary>
		private void Print(Olump.DataCommand.EveDataCommandPrint cmd)
		{
			if (IsProtocol(ActiveFilter))
				return;

			var item = (EveMeldeDaten)cmd.DataItem;
			if (item.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.AAG)
			{
				PrintAag(cmd.Report, item, cmd);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The creation year of the first Vorlaufsatz picks the layout. Before 2016, the raw file
		/// is registered. From 2016 to 2019, report objects are built from the database. From 2020
		/// on, the method throws. The template file is chosen by the same date.
		/// </summary>
		void PrintAag(Report report, EveMeldeDaten meldeDaten, Olump.DataCommand.EveDataCommandPrint cmd)
		{
			var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
			var year = messageInfo.Vorlaufsaetze.First().Erstellungsdatum.Year;

			if (year >= 2016)
			{
				if (year >= 2020)
					throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird nur noch von Lohnabzug aus unterstützt.");

				List<Data.Classes.AAG.ReportObjectBase> reportObjects;
				using (var session = Quanedex.Common.DbUtil.DatabaseHelper.SessionFactory.OpenSession())
				{
					// The period key is year*100+month; for example, a creation date in March 2018
					// gives 201803.
					reportObjects = new List<Data.Classes.AAG.ReportObjectBase> { Data.Classes.AAG.ReportObjectBase.Create(session, meldeDaten, year * 100 + messageInfo.Vorlaufsaetze.First().Erstellungsdatum.Month) };
					foreach (var item in reportObjects)
					{
						// Sendings without a receipt confirmation keep the default VersandDatum.
						// Otherwise the latest successful transfer timestamp is used, and any
						// exception from that query leaves VersandDatum null.
						var count = session.Query<EveDatenSendung>()
							.Where(x => x.MeldeDaten.EveMeldeDatenId == item.EveMeldeDatenId)
							.Where(x => x.VersandStatus == EveVersandStatus.Empfangsbestätigung)
							.Count();
						if (count == 0)
							continue;
						try
						{
							item.VersandDatum = session.Query<EveDatenSendung>()
							.Where(x => x.MeldeDaten.EveMeldeDatenId == item.EveMeldeDatenId)
							.Where(x => x.VersandStatus == EveVersandStatus.Empfangsbestätigung)
							.SelectMany(x => x.Uebertragungen)
							.Where(x => x.Erfolg == true)
							.Max(x => x.Timestamp);
						}
						catch
						{
							item.VersandDatum = null;
						}
					}
				}
				// Throws when no report object carries messages.
				if (reportObjects.Count(x => x.HasMessages) == 0)
				{
					throw new NotSupportedException("Berichtsausdruck kann nicht durchgeführt werden. Ein oder mehrere Dateien enthalten ein ungültiges Format!");
				}
				// Cast requires that ReportObjectBase.Create returned the subclass matching the
				// year. Both 2018 and 2019 are registered as V201801 objects under "Erstattung".
				if (year == 2016)
				{
					report.RegisterData(reportObjects.Cast<Data.Classes.AAG.V201601.ReportObject>(), "Erstattung");
				}
				if (year == 2017)
				{
					report.RegisterData(reportObjects.Cast<Data.Classes.AAG.V201701.ReportObject>(), "Erstattung");
				}
				if (year == 2018)
				{
					report.RegisterData(reportObjects.Cast<Data.Classes.AAG.V201801.ReportObject>(), "Erstattung");
				}
				if (year == 2019)
				{
					report.RegisterData(reportObjects.Cast<Data.Classes.AAG.V201801.ReportObject>(), "Erstattung");
				}
			}
			else
			{
				// spezielle Aufbereitung für den Report bei Abwärtskompatibilität

				// Dateiinfo erstellen
				Eve.MeldeDaten.Archivdruck.MeldeDatensatzDatei meldeDatensatzDatei = new Eve.MeldeDaten.Archivdruck.MeldeDatensatzDatei(messageInfo.Data, messageInfo.Dateiname.Name);
				// The legacy layout reads the record and the parsed file under the data source
				// names "Record" and "Data".
				report.RegisterData(new List<EveMeldeDaten>() { meldeDaten }, "Record");
				report.RegisterData(new List<Eve.MeldeDaten.Archivdruck.MeldeDatensatzDatei>() { meldeDatensatzDatei }, "Data");
			}
			// If no template is found for that month, nothing is loaded or prepared, and the
			// report keeps only its registered data.
			string fileName = App.GetReportForMonth(messageInfo.Vorlaufsaetze.First().Erstellungsdatum, "AAG", "U1U2.frx");
			if (fileName != null)
			{
				report.Load(fileName);
				if (!cmd.ShowDesigner)
				{
					// Watermarks are skipped in designer mode, so the template is edited without
					// them.
					App.SetWatermarks(report, cmd.Outgoing);
				}
				report.Prepare(true);
			}

		}

		/// <summary>
		/// Deletes every item in one session and commits once, after all deletes have been issued.
		/// </summary>
		private void Delete(Olump.DataCommand.EveDataCommandDelete cmd)
		{
			var items = cmd.DataItems.Cast<EveMeldeDaten>().ToList();

			using (var db = new DbAction())
			{
				foreach (var item in items)
					db.Session.Delete(item);

				db.Transaction.Commit();
			}
		}

		/// <summary>
		/// Protocol lists can never delete. A value set in cmd.IsAllSelected overrides the grid
		/// check, and that check does not treat an empty selection as all. Deletion is allowed only
		/// when the capability is set and cmd.IsOutgoing is true.
		/// </summary>
		private void QueryDeleteConfirmation(Olump.DataCommand.EveDataCommandQueryDeleteInformation cmd)
		{
			if (ActiveFilter != null && IsProtocol(ActiveFilter))
			{
				cmd.CanDelete = false;
				return;
			}

			var randStr = _MenuOutgoingAagCaption;

			var queryText1 = cmd.IsAllSelected ?? IsAllSelected(false)
				? $"Sind Sie sicher, dass Sie alle {randStr} aus dem Postausgang löschen wollen?"
				: $"Sind Sie sicher, dass Sie die ausgewählten {randStr} aus dem Postausgang löschen wollen?";
			string queryText2 = $"Löschen der {randStr}";

			var tooltip = new System.Windows.Documents.FlowDocument();
			tooltip.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(queryText2)));

			cmd.QueryMessage = queryText1;
			cmd.CanDelete = Capabilities.CanDelete && cmd.IsOutgoing;
			cmd.InfoText = tooltip;
		}

		/// <summary>
		/// Unlike Receive, there is no status check here; the certificate is validated and the
		/// sending is submitted.
		/// </summary>
		private void Send(Olump.DataCommand.EveDataCommandSend cmd)
		{
			var item = (EveMeldeDaten)cmd.DataItem;

			EveDataViewAll.ValidateItsgCert(item);
			App.Eve.EveSvSend(item.DatenSendung.EveDatenSendungId);
		}

		/// <summary>
		/// The message uses the grid selection with empty counting as all, and ignores any
		/// IsAllSelected on the command. allUsable is true when no item is Gesendet. Example: items
		/// [Gesendet, Fehlerhaft] give a count of 1, so allUsable is false and CanReceive is true.
		/// An empty list gives CanReceive false.
		/// </summary>
		private void QueryReceiveConfirmation(Olump.DataCommand.EveDataCommandQueryReceiveInformation cmd)
		{
			if (IsProtocol(ActiveFilter))
			{
				cmd.CanReceive = false;
				return;
			}

			var randStr = _MenuOutgoingAagCaption;

			string queryText1 = IsAllSelected(true)
				? $"Sind Sie sicher, dass Sie den Status aller {randStr} abfragen wollen?"
				: $"Sind Sie sicher, dass Sie den Status der ausgewählten {randStr} abfragen wollen?";
			string queryText2 = $"Status-Abfrage der {randStr}";

			var tooltip = new System.Windows.Documents.FlowDocument();
			tooltip.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(queryText2)));

			var items = cmd.DataItems.OfType<EveMeldeDaten>().ToList();
			var allUsable = items
				.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet)
				.Count() == 0;

			cmd.QueryMessage = queryText1;
			cmd.CanReceive = Capabilities.CanReceive && !allUsable && items.Count > 0;
			cmd.InfoText = tooltip;

		}

		/// <summary>
		/// Unlike receiving, CanSend depends only on the capability, not on the items' statuses.
		/// </summary>
		private void QuerySendConfirmation(Olump.DataCommand.EveDataCommandQuerySendInformation cmd)
		{
			if (IsProtocol(ActiveFilter))
			{
				cmd.CanSend = false;
				return;
			}

			var randStr = _MenuOutgoingAagCaption;

			var queryText1 = cmd.IsAllSelected ?? IsAllSelected(true)
				? $"Sind Sie sicher, dass Sie alle {randStr} aus dem Postausgang versenden wollen?"
				: $"Sind Sie sicher, dass Sie die ausgewählten {randStr} aus dem Postausgang versenden wollen?";
			string queryText2 = $"Versand der {randStr}";

			var tooltip = new System.Windows.Documents.FlowDocument();
			tooltip.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(queryText2)));

			cmd.QueryMessage = queryText1;
			cmd.CanSend = Capabilities.CanSend;
			cmd.InfoText = tooltip;
		}

		/// <summary>
		/// Caption-only calls return at once, so protocol buttons never show a count. The query is
		/// materialised inside the using block, so it runs while the session is open.
		/// </summary>
		private void LoadProtocol(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
		{
			if (updateCaptionOnly)
				return;

			using (var db = new DbAction())
			{
				// Daten
				IQueryable<EveMessageProtocol> query = db.Session.Query<EveMessageProtocol>();
				query = ApplyViewFilters(query);
				query = dataViewFilter.FilterMessages(dataViewFilter, query, updateCaptionOnly);
				var daten = query.ToList();

				// set datacontext
				ActiveGrid.DataContext = daten;
			}
		}

		/// <summary>
		/// Caption-only mode counts in the database and, for non-outgoing lists, counts only
		/// Gesendet rows. A full load binds every row the filter returns but also counts only
		/// Gesendet rows for the caption. Example: a sent list of 10 rows with 3 Gesendet shows 10
		/// rows and the caption "Erstattungen U1/U2 (3)".
		/// </summary>
		private void LoadData(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
		{
			using (var db = new DbAction())
			{
				// Daten
				IQueryable<EveMeldeDaten> query = db.Session.Query<EveMeldeDaten>();
				query = ApplyViewFilters(query);
				int recordCount;
				if (updateCaptionOnly)
				{
					if (!IsOutgoing(dataViewFilter))
					{
						query = query.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet);
					}
					query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
					recordCount = query.Count();
				}
				else
				{
					query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
					var daten = query.ToList();
					// set datacontext
					ActiveGrid.DataContext = daten;
					recordCount = daten.Count;
					if (!IsOutgoing(dataViewFilter))
					{
						recordCount = daten.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count();
					}
				}

				// All buttons share the outgoing caption as their base text.
				UpdateButtonDescriptions(recordCount, dataViewFilter.MenuButton, _MenuOutgoingAagCaption);
			}
		}

		/// <summary>
		/// Date limits start at local midnight; for example, "last3" on 15 May keeps records from
		/// 15 February 00:00 on. Tag "all", or any unlisted tag, adds no limit. The combo must have
		/// a selected ComboBoxItem with a string Tag.
		/// </summary>
		private IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
		{
			if (ActiveFilter == null)
				return query;

			// Zeitliche Einschränkung
			var currentTime = DateTime.Now;
			var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
			if (cmbRange != null)
			{
				var val = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;
				switch (val)
				{
					case "all":
						break;
					case "last3":
						{
							var startDate = currentTime.Date.AddMonths(-3);
							query = query.Where(x => x.Timestamp >= startDate);
							break;
						}
					case "last1":
						{
							var startDate = currentTime.Date.AddMonths(-1);
							query = query.Where(x => x.Timestamp >= startDate);
							break;
						}
					case "today":
						{
							var startDate = currentTime.Date;
							query = query.Where(x => x.Timestamp >= startDate);
							break;
						}
				}
			}
			// Filtertext
			var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
			if (txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
			{
				// Substring match on any of the five fields.
				query = query.Where(x =>
					x.FileNumber.Contains(txtFilter.Text)
					|| x.FileName.Contains(txtFilter.Text)
					|| x.DestinationName.Contains(txtFilter.Text)
					|| x.DestinationEmail.Contains(txtFilter.Text)
					|| x.DestinationId.Contains(txtFilter.Text)
				);
			}

			return query;
		}

		/// <summary>
		/// Same range and search logic as the protocol overload, applied to ErstellDatum and four
		/// message fields.
		/// </summary>
		private IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
		{
			if (ActiveFilter == null)
				return query;

			// Zeitliche Einschränkung
			var currentTime = DateTime.Now;
			var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
			if (cmbRange != null)
			{
				var val = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;
				switch (val)
				{
					case "all":
						break;
					case "last3":
						{
							var startDate = currentTime.Date.AddMonths(-3);
							query = query.Where(x => x.ErstellDatum >= startDate);
							break;
						}
					case "last1":
						{
							var startDate = currentTime.Date.AddMonths(-1);
							query = query.Where(x => x.ErstellDatum >= startDate);
							break;
						}
					case "today":
						{
							var startDate = currentTime.Date;
							query = query.Where(x => x.ErstellDatum >= startDate);
							break;
						}
				}
			}
			// Filtertext
			var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
			if (txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
			{
				query = query.Where(x =>
					x.DateiNummer.Contains(txtFilter.Text)
					|| x.DateiName.Contains(txtFilter.Text)
					|| x.EmpfaengerName.Contains(txtFilter.Text)
					|| x.EmpfaengerBN.Contains(txtFilter.Text)
				);
			}

			return query;
		}

		/// <summary>
		/// A zero count shows the bare caption; 4 gives "Erstattungen U1/U2 (4)".
		/// </summary>
		private void UpdateButtonDescriptions(int count, RadioButtonTool menuButton, string menuButtonText)
		{
			if (count != 0)
			{
				menuButton.Caption = $"{menuButtonText} ({count})";
			}
			else
			{
				menuButton.Caption = menuButtonText;
			}
		}

		#endregion

		#region "IEveDataViewIntern"

		/// <summary>
		/// Returns an empty list when there is no grid or in a protocol list. Otherwise it returns
		/// one of three results: every EveMeldeDaten in the DataSource when all count as selected;
		/// the distinct items of rows whose cells are selected, when only cells are selected and
		/// empty may mean all; or the selected records.
		/// </summary>
		public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected)
		{
			var res = new List<EveMeldeDaten>();
			if (ActiveGrid == null)
				return res;

			if (IsProtocol(ActiveFilter))
				return res;

			if (IsAllSelected(allowNoneSelectedAsAllSelected))
			{
				res.AddRange(ActiveGrid.DataSource.OfType<EveMeldeDaten>());
			}
			else if (ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
			{
				res.AddRange(
					ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record)
					.OfType<DataRecord>().Select(x => x.DataItem)
					.OfType<EveMeldeDaten>().Distinct());
			}
			else
			{
				res.AddRange(ActiveGrid.SelectedItems.Records.OfType<DataRecord>().Select(x => (EveMeldeDaten)x.DataItem));
			}
			return res;
		}

		public RibbonTabItem GetRibbonTab()
		{
			return _RibbonTab;
		}

		public IEnumerable<EveDataViewGroupFilter> GroupFilters
		{
			get { return _GroupFilters; }
		}

		public EveDataViewGroupFilter ActiveFilter
		{
			get { return _ActiveFilter; }
			set { _ActiveFilter = value; }
		}

		/// <summary>
		/// Found by name in the active filter's control. Because controls are shared, both filters
		/// of a pair resolve to the same grid.
		/// </summary>
		private Infragistics.Windows.DataPresenter.XamDataGrid ActiveGrid
		{
			get
			{
				if (ActiveFilter == null)
					return null;

				return (Infragistics.Windows.DataPresenter.XamDataGrid)ActiveFilter.ViewControl.FindName("xdgData");
			}
		}

		public object FindRibbonControl(string name)
		{
			return _Ribbon.FindName(name);
		}
		#endregion

		public EveDataViewCapabilities Capabilities
		{
			get { return _Capabilities; }
		}

		/// <summary>
		/// Claims only the AAG procedure; deepSearch does not affect the result.
		/// </summary>
		public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
		{
			if (verfahren == EveMeldeDatenVerfahrensKuerzel.AAG)
				return true;

			return false;
		}

		/// <summary>
		/// Only the protocol filter under grpShowAll, queried for the first tab, is ignored; every
		/// other case is Normal.
		/// </summary>
		public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
		{
			if (filter.ViewControl is ProtocolsHealthInsuranceFromDb)
			{
				if (inFirstTab)
				{
					if (filter.GroupId == "grpShowAll")
						return EveDataViewOutlookGroupBehaviour.Ignore;
				}
			}

			return EveDataViewOutlookGroupBehaviour.Normal;
		}
	} // EveDataViewAag
} // namespace QUANEDEX.Olump.DataViews
