/*
 * Presents RvBEA registration messages in three views (outgoing, sent and protocols), each built
 * twice: once under its own group and once under "grpShowAll". Each group filter pairs a
 * radio-button menu tool with one of three shared view controls and a query delegate. ActiveFilter
 * is set when a button is checked, and it decides which grid ActiveGrid finds, which date-range
 * and text filters apply, and which delegate narrows the NHibernate query. Execute routes command
 * objects by exact type to handlers. The query handlers only fill in message text and Can* flags
 * for the caller, while the grid's delete handler confirms and deletes on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QUANEDEX.Olump.DataCommand;
using QUANEDEX.Olump.Properties;
using Quanedex.Entities;
using FastReport;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Ribbon;
using NHibernate.Linq;


namespace QUANEDEX.Olump.DataViews
{
    public partial class EveDataViewRvBeaReg : IEveDataView
    {
        /// <summary>
        /// Backing field for ActiveFilter. It stays null until a menu button is checked, and
        /// ApplyViewFilters, ActiveGrid and the query handlers treat null as having no view filters
        /// and no grid.
        /// </summary>
        private EveDataViewGroupFilter _ActiveFilter;

        /// <summary>
        /// Both captions get the same text in CreateGroupFilters(). The outgoing caption is also
        /// the base text for every button's count caption and for the wording of the confirmation
        /// messages.
        /// </summary>
        private string _MenuOutgoingRvBeaCaption;
        private string _MenuProtocolsRvBeaCaption;

        /// <summary>
        /// All three capabilities are on, so the real limits come from the per-command checks in
        /// the query handlers.
        /// </summary>
        private readonly EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities {CanSend = true, CanReceive = true, CanDelete = true};

        /// <summary>
        /// Each of these three controls is shared by two group filters (the own-group one and the
        /// "grpShowAll" one), so both filters of a pair show and filter the same control instance.
        /// </summary>
        private readonly Communication.RvBeaMessagesControls.OutgoingReg _outgoingReg = new Communication.RvBeaMessagesControls.OutgoingReg();
        private readonly Communication.RvBeaMessagesControls.SentReg _sentReg = new Communication.RvBeaMessagesControls.SentReg();
        private readonly Communication.DeuvMessagesControls.ProtocolsHealthInsuranceFromDb _ProtocolsHealthInsurance = new Communication.DeuvMessagesControls.ProtocolsHealthInsuranceFromDb();


        /// <summary>
        /// Kept so FindRibbonControl can look up named controls after the tab has been detached.
        /// </summary>
        private XamRibbon _Ribbon;
        private RibbonTabItem _RibbonTab;

        /// <summary>
        /// Holds six filters in this order: outgoing, sent and protocols, then the same three again
        /// for "grpShowAll". GetFilterForSender searches this list.
        /// </summary>
        private readonly List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();

        /// <summary>
        /// CreateGroupFilters also loads every filter in caption-only mode, so the buttons show
        /// counts before any filter is active. Event hooks are attached last.
        /// </summary>
        public EveDataViewRvBeaReg()
        {
            CreateRibbonTab();

            CreateGroupFilters();

            AttachToViewControlEvents();
        }

        /// <summary>
        /// True for the dedicated protocol group, or for the "Protokolle" subgroup under
        /// "grpShowAll". A null filter gives false. It blocks sending, receiving, deleting,
        /// printing and selection in protocol views.
        /// </summary>
        bool IsProtocol(EveDataViewGroupFilter groupFilter)
        {
            if (groupFilter == null) return false;
            return groupFilter.GroupId == "grpProtocol" || (groupFilter.GroupId == "grpShowAll" && groupFilter.SubGroupName == "Protokolle");
        }

        /// <summary>
        /// Matches "grpOutgoing", or the "Postausgang" subgroup under "grpShowAll". It decides
        /// whether deletion is allowed and whether counts are limited to the Gesendet status.
        /// </summary>
        bool IsOutgoing(EveDataViewGroupFilter filter)
        {
            return (filter.GroupId == "grpOutgoing" || (filter.GroupId == "grpShowAll" && filter.SubGroupName == "Postausgang"));
        }

        /// <summary>
        /// Reloads the active filter when the range or the text filter changes. It also takes over
        /// record deletion in the outgoing grid.
        /// </summary>
        void AttachToViewControlEvents()
        {
            // FindName must find "cmbRange" on the sent control, because the subscription on the
            // next line needs a non-null combo box.
            var cmbRange = (ComboBox)_sentReg.FindName("cmbRange");
            cmbRange.SelectionChanged += cmbRange_SelectionChanged;

            var xdgData = (XamDataGrid)_outgoingReg.FindName("xdgData");
            xdgData.RecordsDeleting += xdgData_RecordsDeleting;

            var txtFilter = (TextBox)_sentReg.FindName("txtFilter");
            if (txtFilter != null)
            {
                txtFilter.TextChanged += txtFilter_TextChanged;
            }
        }

        /// <summary>
        /// Builds a delete query from the current selection, with no selection counting as all. The
        /// query runs through Execute into QueryDeleteConfirmation, which sets CanDelete and
        /// QueryMessage. Deletion goes ahead only if it is allowed and the user answers Yes; in
        /// every other case the grid's deletion is cancelled.
        /// </summary>
        void xdgData_RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            var cmd = new EveDataCommandQueryDeleteInformation
            {
                DataItems = GetSelectedItems(true).ToList(),
                IsOutgoing = IsOutgoing(ActiveFilter)
            };
            Execute(cmd);
            if (cmd.CanDelete)
            {
                if (MessageBox.Show(Window.GetWindow((DependencyObject)sender), cmd.QueryMessage, Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    // The deleted items come from the event's records, not from the selection that
                    // was used to build the query.
                    var data = e.Records.Cast<DataRecord>().Select(x => x.DataItem).Cast<EveMeldeDaten>().ToList();
                    Delete(new EveDataCommandDelete
                    {
                        DataItems = data
                    });
                    // Passing false rebuilds the grid contents and the count shown in the button
                    // caption after the delete commits.
                    _ActiveFilter.LoadData(_ActiveFilter, false);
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
            // The grid's own prompt is suppressed and the event is marked handled, because this
            // handler has already confirmed the deletion and carried it out.
            e.DisplayPromptMessage = false;
            e.Handled = true;
        }

        /// <summary>
        /// ApplyViewFilters reads the range combo box when it rebuilds the query, so a full reload
        /// applies the new range.
        /// </summary>
        void cmbRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// A full reload on each keystroke, because the text box content becomes a substring filter
        /// in ApplyViewFilters.
        /// </summary>
        void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Matches by reference, because every filter owns its own button. If no filter owns the
        /// sender, KeyNotFoundException is thrown.
        /// </summary>
        EveDataViewGroupFilter GetFilterForSender(object sender)
        {
            foreach (var filter in _GroupFilters)
            {
                if ((object)filter.MenuButton == sender)
                    return filter;
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Checking a button only switches ActiveFilter; no data is loaded here.
        /// </summary>
        void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }

        /// <summary>
        /// Adds one set of three filters. Outgoing and sent use FilterData on EveMeldeDaten and
        /// share LoadData. Protocols use FilterMessages on EveMessageProtocol and load through
        /// LoadProtocol. Each LoadData lambda passes its own filter on, so the loader knows which
        /// view it is working on.
        /// </summary>
        void CreateGroupFilters(string groupIdOutgoing, string subGroupNameOutgoing, string groupIdSent, string subGroupNameSent, string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuOutgoing = new RadioButtonTool { Caption = _MenuOutgoingRvBeaCaption };
            menuOutgoing.Checked += _Menu_Checked;

            // The sent button also uses the outgoing caption; LoadData later overwrites it with
            // the count text.
            var menuSent = new RadioButtonTool { Caption = _MenuOutgoingRvBeaCaption };
            menuSent.Checked += _Menu_Checked;

            var menuProtocols = new RadioButtonTool { Caption = _MenuProtocolsRvBeaCaption };
            menuProtocols.Checked += _Menu_Checked;

            // The FilterData lambdas ignore their filter argument and pass only the query on.
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuOutgoing,
                ViewControl = _outgoingReg,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataOutgoingRvBea(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) =>
                {
                    LoadData(dataViewFilter, updateCaption);
                }
            });

            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuSent,
                ViewControl = _sentReg,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataSentRvBea(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) =>
                {
                    LoadData(dataViewFilter, updateCaption);
                }
            });

            // This filter sets FilterMessages instead of FilterData, so only LoadProtocol can use
            // it.
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocols,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = (dataViewFilter, query, rowCount) => LoadDataProtocolsHealthInsuranceAag(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) =>
                {
                    LoadProtocol(dataViewFilter, updateCaption);
                }
            });
        }
        /// <summary>
        /// The two calls build six filters. The "grpShowAll" subgroup names are what IsOutgoing and
        /// IsProtocol match on.
        /// </summary>
        void CreateGroupFilters()
        {
            _MenuOutgoingRvBeaCaption = _MenuProtocolsRvBeaCaption = "Registrierungen";

            CreateGroupFilters("grpOutgoing", "rvBEA", "grpSent", "rvBEA", "grpProtocol", "rvBEA");
            CreateGroupFilters("grpShowAll", "Postausgang", "grpShowAll", "Gesendete Daten", "grpShowAll", "Protokolle");

            // This runs in caption-only mode while ActiveFilter is still null, so no range or text
            // filter applies. The protocol filters return at once and keep their plain caption.
            foreach (var filter in _GroupFilters) filter.LoadData(filter, true);
        }

        /// <summary>
        /// Outgoing means RvBEA records whose sending is Bereitgestellt or Fehlerhaft. rowCount is
        /// ignored.
        /// </summary>
        IQueryable<EveMeldeDaten> LoadDataOutgoingRvBea(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.RvBEA && (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        /// <summary>
        /// Sent is every other RvBEA status except Undefiniert, so an RvBEA record with an
        /// Undefiniert sending appears in neither list.
        /// </summary>
        IQueryable<EveMeldeDaten> LoadDataSentRvBea(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.RvBEA && x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert);
        }

        /// <summary>
        /// Protocols are selected by Method only; rowCount is ignored.
        /// </summary>
        IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceAag(IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => x.Method == EveDokArt.RvBEA);
        }

        /// <summary>
        /// Builds the RegRibbon control, keeps its ribbon for FindRibbonControl, and removes its
        /// first tab so that GetRibbonTab can hand it out to be placed elsewhere.
        /// </summary>
        void CreateRibbonTab()
        {
            var control = new Communication.RvBeaMessagesControls.RegRibbon();
            _Ribbon = control.xamRibbon;
            _RibbonTab = _Ribbon.Tabs[0];
            control.xamRibbon.Tabs.Remove(_RibbonTab);
        }

        /// <summary>
        /// True when nothing is selected (no records and no cells) and that is allowed, or when the
        /// number of selected records equals the number of EveMeldeDaten in DataSource. For
        /// example, 5 items with 5 selected gives true. With 0 selected and the flag false, the
        /// result is false unless the source is empty (0 == 0).
        /// </summary>
        bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null) return false;
            return ((ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0) && allowNoneSelectedAsAllSelected) ||
                   (ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count());
        }

        /// <summary>
        /// Types are compared exactly with GetType, so a subclass of any of these commands falls
        /// through to NotImplementedException.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                // A reload of the active filter with the grid refilled; ActiveFilter must already
                // be set.
                ActiveFilter.LoadData(ActiveFilter, false);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandQuerySendInformation))
            {
                var cmd = (EveDataCommandQuerySendInformation)command;
                QuerySendConfirmation(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandQueryReceiveInformation))
            {
                var cmd = (EveDataCommandQueryReceiveInformation)command;
                QueryReceiveConfirmation(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandSend))
            {
                var cmd = (EveDataCommandSend)command;
                Send(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandReceive))
            {
                var cmd = (EveDataCommandReceive)command;
                Receive(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                var cmd = (EveDataCommandQueryDeleteInformation)command;
                QueryDeleteConfirmation(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandDelete))
            {
                var cmd = (EveDataCommandDelete)command;
                Delete(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandPrint))
            {
                var cmd = (EveDataCommandPrint)command;
                Print(cmd);
                return;
            }
            if (command.GetType() == typeof(EveDataCommandQueryTransferDetails))
            {
                var cmd = (EveDataCommandQueryTransferDetails)command;
                QueryTransferDetails(cmd);
                return;
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Appends the SV details document as a paragraph to the InfoText the caller supplied.
        /// </summary>
        void QueryTransferDetails(EveDataCommandQueryTransferDetails cmd)
        {
            var meldeDaten = (EveMeldeDaten)cmd.DataItem;
            var svDetails = App.Eve.EveGetSvDetails(meldeDaten.DatenSendung.EveDatenSendungId);
            cmd.InfoText.Blocks.Add(new Paragraph(new Run(svDetails.Document)));
        }

        /// <summary>
        /// Only sendings in the Gesendet status are acted on; all others return without any effect.
        /// It then makes the same certificate check and EveSvSend call as Send.
        /// </summary>
        void Receive(EveDataCommandReceive cmd)
        {
            var meldeDaten = (EveMeldeDaten)cmd.DataItem;
            if (meldeDaten.DatenSendung.VersandStatus != EveVersandStatus.Gesendet)
            {
                return;
            }
            EveDataViewAll.ValidateItsgCert(meldeDaten);
            App.Eve.EveSvSend(meldeDaten.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Does nothing in protocol views. An item whose procedure is not RvBEA throws
        /// NotSupportedException.
        /// </summary>
        void Print(EveDataCommandPrint cmd)
        {
            if (!IsProtocol(ActiveFilter))
            {
                var meldeDaten = (EveMeldeDaten)cmd.DataItem;
                if (meldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.RvBEA)
                {
                    PrintArv(cmd.Report, meldeDaten, cmd);
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Registers the record under "Record" and its message info under "Data", then loads the
        /// report template chosen for the record's creation date. If no template file is returned,
        /// the report stays unloaded. In designer mode, watermarks and preparation are skipped.
        /// </summary>
        void PrintArv(Report report, EveMeldeDaten meldeDaten, EveDataCommandPrint cmd)
        {
            var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            report.RegisterData(new List<EveMeldeDaten> { meldeDaten }, "Record");
            report.RegisterData(new List<Eve.MeldeDaten.MessageInfo> { messageInfo }, "Data");

            var repFile = App.GetReportForMonth(meldeDaten.ErstellDatum, "RV", "RvBeaRegistrierung.frx");
            if (repFile != null)
            {
                report.Load(repFile);
                if (cmd.ShowDesigner == false)
                {
                    App.SetWatermarks(report, cmd.Outgoing);
                    report.Prepare(true);
                }
            }
        }

        /// <summary>
        /// All items are deleted in one session, with one commit at the end. An item that is not
        /// EveMeldeDaten makes the Cast throw before anything is deleted.
        /// </summary>
        void Delete(EveDataCommandDelete cmd)
        {
            var meldeDaten = cmd.DataItems.Cast<EveMeldeDaten>().ToList();
            using (var session = new DbAction())
            {
                foreach (var eveMeldeDaten in meldeDaten)
                {
                    session.Session.Delete(eveMeldeDaten);
                }
                session.Transaction.Commit();
            }
        }

        /// <summary>
        /// Protocol views cannot delete. The "all" wording comes from cmd.IsAllSelected when set;
        /// otherwise it uses IsAllSelected(false), so here an empty selection does not count as
        /// all. CanDelete also requires IsOutgoing, so deletion from the sent view is refused.
        /// </summary>
        void QueryDeleteConfirmation(EveDataCommandQueryDeleteInformation cmd)
        {
            if (ActiveFilter != null && IsProtocol(ActiveFilter))
            {
                cmd.CanDelete = false;
                return;
            }
            var tabCaption = _MenuOutgoingRvBeaCaption;
            var msg = (cmd.IsAllSelected ?? IsAllSelected(false)) ? $"Sind Sie sicher, dass Sie alle {tabCaption} aus dem Postausgang löschen wollen?" : $"Sind Sie sicher, dass Sie die ausgewählten {tabCaption} aus dem Postausgang löschen wollen?";
            var caption = $"Löschen der {tabCaption}";


            // The info document holds only the caption line.
            var infoText = new FlowDocument();
            infoText.Blocks.Add(new Paragraph(new Run(caption)));

            cmd.QueryMessage = msg;
            cmd.CanDelete = Capabilities.CanDelete && cmd.IsOutgoing;
            cmd.InfoText = infoText;
        }

        /// <summary>
        /// Unlike Receive, this checks no status: it validates the certificate and sends by sending
        /// id.
        /// </summary>
        void Send(EveDataCommandSend cmd)
        {
            var meldeDaten = (EveMeldeDaten)cmd.DataItem;
            EveDataViewAll.ValidateItsgCert(meldeDaten);
            App.Eve.EveSvSend(meldeDaten.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// The "all" wording always uses IsAllSelected(true) and has no command override.
        /// </summary>
        void QueryReceiveConfirmation(EveDataCommandQueryReceiveInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanReceive = false;
                return;
            }

            var tabCaption = _MenuOutgoingRvBeaCaption;
            var msg = IsAllSelected(true) ? $"Sind Sie sicher, dass Sie den Status aller {tabCaption} abfragen wollen?" : $"Sind Sie sicher, dass Sie den Status der ausgewählten {tabCaption} abfragen wollen?";
            var caption = $"Status-Abfrage der {tabCaption}";

            var infoText = new FlowDocument();
            infoText.Blocks.Add(new Paragraph(new Run(caption)));

            // Here alle means that no item is Gesendet. For example, items [Bereitgestellt,
            // Gesendet] give alle = false with 2 items, so receiving is allowed. Items that are
            // all Bereitgestellt, or an empty list, refuse it.
            var listItems = cmd.DataItems.OfType<EveMeldeDaten>().ToList();
            var alle = listItems.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count() == 0;

            cmd.QueryMessage = msg;
            cmd.CanReceive = Capabilities.CanReceive && !alle && listItems.Count != 0;
            cmd.InfoText = infoText;
        }

        /// <summary>
        /// Protocol views cannot send. Otherwise CanSend is simply the capability, and the wording
        /// uses the command override or IsAllSelected(true).
        /// </summary>
        void QuerySendConfirmation(EveDataCommandQuerySendInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanSend = false;
                return;
            }
            var tabCaption = _MenuOutgoingRvBeaCaption;
            var msg = (cmd.IsAllSelected ?? IsAllSelected(true)) ? $"Sind Sie sicher, dass Sie alle {tabCaption} aus dem Postausgang versenden wollen?" : $"Sind Sie sicher, dass Sie die ausgewählten {tabCaption} aus dem Postausgang versenden wollen?";
            var caption = $"Versand der {tabCaption}";

            var infoText = new FlowDocument();
            infoText.Blocks.Add(new Paragraph(new Run(caption)));

            cmd.QueryMessage = msg;
            cmd.CanSend = Capabilities.CanSend;
            cmd.InfoText = infoText;
        }

        /// <summary>
        /// In caption mode it returns at once, so protocol buttons never show a count. In full mode
        /// it applies the protocol view filters and then FilterMessages, builds the list while the
        /// session is open, and binds it to the grid.
        /// </summary>
        void LoadProtocol(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly) return;

            using (var session = new DbAction())
            {
                var query = session.Session.Query<EveMessageProtocol>();
                query = ApplyViewFilters(query);

                query = dataViewFilter.FilterMessages(dataViewFilter, query, updateCaptionOnly);
                var resultAsList = query.ToList();
                ActiveGrid.DataContext = resultAsList;
            }
        }

        /// <summary>
        /// In caption mode it counts in the database without loading rows. In full mode it fills
        /// the grid and counts the loaded list. For views other than outgoing, the count includes
        /// only Gesendet items while the grid lists every sent status. For example, 10 sent rows
        /// with 3 Gesendet show all 10 but give the caption "Registrierungen (3)".
        /// </summary>
        void LoadData(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            using (var session = new DbAction())
            {
                var query = session.Session.Query<EveMeldeDaten>();
                query = ApplyViewFilters(query);

                int count;
                if (updateCaptionOnly)
                {
                    if (!IsOutgoing(dataViewFilter))
                    {
                        query = query.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet);
                    }
                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
                    count = query.Count();
                }
                else
                {
                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);

                    var resultAsList = query.ToList();
                    ActiveGrid.DataContext = resultAsList;
                    count = resultAsList.Count;
                    if (!IsOutgoing(dataViewFilter))
                    {
                        count = resultAsList.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count();
                    }
                }
                UpdateButtonDescriptions(count, dataViewFilter.MenuButton, _MenuOutgoingRvBeaCaption);
            }
        }

        /// <summary>
        /// Returns the query unchanged when no filter is active. Range tags: "last3" and "last1"
        /// count back whole months from today's midnight, and "today" starts at midnight. AddMonths
        /// clamps the day, so May 31 with "last3" starts at Feb 28 or 29. Unknown tags add no
        /// condition. The combo box needs a selected ComboBoxItem with a string Tag.
        /// </summary>
        IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
        {
            if (ActiveFilter == null) return query;
            var now = DateTime.Now;
            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbRange != null)
            {
                switch ((string)((ComboBoxItem)cmbRange.SelectedItem).Tag)
                {
                    case "all":
                        break;
                    case "last3":
                        var startDate = now.Date.AddMonths(-3);
                        query = query.Where(x => x.Timestamp >= startDate);
                        break;
                    case "last1":
                        var startDate1 = now.Date.AddMonths(-1);
                        query = query.Where(x => x.Timestamp >= startDate1);
                        break;
                    case "today":
                        var startDatet = now.Date;
                        query = query.Where(x => x.Timestamp >= startDatet);
                        break;
                }
            }
            // The text filter is a substring match across five protocol fields; an empty text adds
            // no condition.
            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
            {
                query = query.Where(x => x.FileNumber.Contains(txtFilter.Text) || x.FileName.Contains(txtFilter.Text) || x.DestinationName.Contains(txtFilter.Text) || x.DestinationEmail.Contains(txtFilter.Text) || x.DestinationId.Contains(txtFilter.Text));
            }
            return query;
        }

        /// <summary>
        /// Same range and text logic as the protocol overload, but the range applies to
        /// ErstellDatum and the text matches four message fields.
        /// </summary>
        IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
        {
            if (ActiveFilter == null) return query;
            var now = DateTime.Now;
            var cmbRange = (ComboBox) ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbRange != null)
            {
                switch ((string)((ComboBoxItem)cmbRange.SelectedItem).Tag)
                {
                    case "all":
                        break;
                    case "last3":
                        var startDate = now.Date.AddMonths(-3);
                        query = query.Where(x =>  x.ErstellDatum >= startDate);
                        break;
                    case "last1":
                        var startDate1 = now.Date.AddMonths(-1);
                        query = query.Where(x => x.ErstellDatum >= startDate1);
                        break;
                    case "today":
                        var startDatet = now.Date;
                        query = query.Where(x => x.ErstellDatum >= startDatet);
                        break;
                }
            }
            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
            {
                query = query.Where(x => x.DateiNummer.Contains(txtFilter.Text) || x.DateiName.Contains(txtFilter.Text) || x.EmpfaengerName.Contains(txtFilter.Text) || x.EmpfaengerBN.Contains(txtFilter.Text));
            }
            return query;
        }

        /// <summary>
        /// Adds the count in parentheses, for example "Registrierungen (4)"; a count of zero shows
        /// the plain text.
        /// </summary>
        void UpdateButtonDescriptions(int count, RadioButtonTool menuButton, string menuButtonText)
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

        /// <summary>
        /// Returns an empty list when there is no grid or the view is a protocol view. If
        /// IsAllSelected holds, it returns every EveMeldeDaten in DataSource. When there is no
        /// selection at all and that is allowed, IsAllSelected is already true, so the cell branch
        /// is reached only when cells but no records are selected.
        /// </summary>
        public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected)
        {
            List<EveMeldeDaten> selectedData = new List<EveMeldeDaten>();
            if (ActiveGrid == null)
                return selectedData;

            if (IsProtocol(ActiveFilter))
                return selectedData;

            if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                selectedData.AddRange(((XamDataGrid) ActiveGrid).DataSource.OfType<EveMeldeDaten>());
            }
            else
            {
                if (ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
                {
                    // Selected cells are mapped to their records' items, and Distinct makes
                    // several cells of one row give one item.
                    selectedData.AddRange(ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record).OfType<DataRecord>().Select(x => x.DataItem).OfType<EveMeldeDaten>().Distinct());
                }
                else
                {
                    // Each selected record's item is cast directly, so a record that does not hold
                    // EveMeldeDaten throws.
                    selectedData.AddRange(ActiveGrid.SelectedItems.Records.OfType<DataRecord>().Select(x => (EveMeldeDaten)x.DataItem));
                }
            }
            return selectedData;
        }

        public RibbonTabItem GetRibbonTab()
        {
            return _RibbonTab;
        }

        public IEnumerable<EveDataViewGroupFilter> GroupFilters
        {
            get { return _GroupFilters; }
        }

        /// <summary>
        /// The setter does not load data; callers reload through LoadData when they need to.
        /// </summary>
        public EveDataViewGroupFilter ActiveFilter
        {
            get { return _ActiveFilter; }
            set { _ActiveFilter = value; }
        }

        /// <summary>
        /// Looks up "xdgData" in the active view control on every access, so it follows whichever
        /// filter is active, protocol views included.
        /// </summary>
        XamDataGrid ActiveGrid
        {
            get
            {
                return ActiveFilter == null ? null : ((XamDataGrid) ActiveFilter.ViewControl.FindName("xdgData"));
            }
        }

        public object FindRibbonControl(string name)
        {
            return _Ribbon.FindName(name);
        }

        public EveDataViewCapabilities Capabilities
        {
            get { return _Capabilities; }
        }

        /// <summary>
        /// Claims only the RvBEA procedure; deepSearch is ignored.
        /// </summary>
        public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
        {
            return (verfahren == EveMeldeDatenVerfahrensKuerzel.RvBEA);
        }

        /// <summary>
        /// Only a protocol filter under "grpShowAll" in the first tab is ignored; every other
        /// filter behaves normally.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
        {
            if (filter.ViewControl is Communication.DeuvMessagesControls.ProtocolsHealthInsuranceFromDb)
            {
                if (inFirstTab && filter.GroupId == "grpShowAll")
                {
                    return EveDataViewOutlookGroupBehaviour.Ignore;
                }
            }
            return EveDataViewOutlookGroupBehaviour.Normal;
        }
    }
}
