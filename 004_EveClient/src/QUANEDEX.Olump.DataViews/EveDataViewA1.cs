/*
 * Presents A1 report records (EveMeldeDaten) and message protocols (EveMessageProtocol) as an Eve
 * data view with a ribbon tab, menu radio buttons and grids. The constructor builds six group
 * filters in two sets of three (outgoing, sent, protocols); each filter pairs a radio button and a
 * shared view control with delegates that narrow an NHibernate query and load it into the active
 * grid. Checking a radio button only sets ActiveFilter; range, text and delete events from the
 * view controls reload through ActiveFilter.LoadData. Execute dispatches the host's commands to
 * confirmation queries, send, receive, delete, print and transfer-detail handlers, most of which
 * read the selection from the active filter's grid.
 */
namespace QUANEDEX.Olump.DataViews
{
    using Infragistics.Windows.Ribbon;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Communication.DeuvMessagesControls;
    using Communication.RvBeaMessagesControls;
    using DataCommand;
    using Quanedex.Entities;
    using FastReport;
    using Eve;
    using NHibernate.Linq;
    using NHibernate;
    using Properties;
    using System.Windows.Documents;
    using Infragistics.Windows.DataPresenter.Events;
    using System.Windows.Controls;
    using Infragistics.Windows.DataPresenter;
    using System.Runtime.CompilerServices;


    /// <summary>
    /// Implements IEveDataView for the A1 procedure only; all view state lives in the fields below
    /// and is shared by both filter sets.
    /// </summary>
    public class EveDataViewA1 : IEveDataView
    {
        /// <summary>
        /// Null until a menu button is checked; while null, ActiveGrid is null and both
        /// ApplyViewFilters overloads return the query unchanged.
        /// </summary>
        private EveDataViewGroupFilter _ActiveFilter;
        /// <summary>
        /// Fixed for the instance's lifetime; the confirmation queries copy these flags into their
        /// commands and add further conditions.
        /// </summary>
        private EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities { CanSend = true, CanReceive = true, CanDelete = true };
        /// <summary>
        /// Both captions are set to "A1" in CreateGroupFilters(); the outgoing caption is also the
        /// text used in every confirmation message and button caption.
        /// </summary>
        private string _MenuOutgoingRvBeaCaption;
        private string _MenuProtocolsRvBeaCaption;
        /// <summary>
        /// Holds the XamRibbon of an A1Ribbon so FindRibbonControl can search it after its tab has
        /// been detached.
        /// </summary>
        private Infragistics.Windows.Ribbon.XamRibbon _Ribbon;
        private RibbonTabItem _RibbonTab;
        /// <summary>
        /// Each of these three controls is the ViewControl of two filters (one per
        /// CreateGroupFilters call), so both filters of a pair resolve the same grid, combo box and
        /// text box.
        /// </summary>
        private OutgoingA1 _outgoingA1 = new OutgoingA1();
        private SentA1 _sentA1 = new SentA1();
        private ProtocolsHealthInsuranceFromDb _ProtocolsHealthInsurance = new ProtocolsHealthInsuranceFromDb();

        /// <summary>
        /// Filled once by CreateGroupFilters() with six entries; GetFilterForSender searches it by
        /// button reference.
        /// </summary>
        private List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();

        /// <summary>
        /// Order matters: the group filters need the captions and controls set up before their
        /// initial caption load, and event wiring looks up named children of the controls the
        /// filters use.
        /// </summary>
        public EveDataViewA1()
        {
            CreateRibbonTab();
            CreateGroupFilters();
            AttachToViewControlEvents();
        }



        /// <summary>
        /// True for the protocol group, or for the show-all group's protocol subgroup; returns
        /// false for a null filter, so callers may pass ActiveFilter before any button is checked.
        /// </summary>
        private bool IsProtocol(EveDataViewGroupFilter groupFilter)
        {
            if (groupFilter == null) { return false; }

            return
                groupFilter.GroupId == "grpProtocol" ||
                (groupFilter.GroupId == "grpShowAll" &&
                groupFilter.SubGroupName == "Protokolle");
        }

        /// <summary>
        /// Mirrors IsProtocol for the outgoing group and the show-all "Postausgang" subgroup; the
        /// result decides delete permission and which rows are counted in a button caption.
        /// </summary>
        private bool IsOutgoing(EveDataViewGroupFilter filter)
        {
            return filter.GroupId == "grpOutgoing" ||
               (filter.GroupId == "grpShowAll" &&
                filter.SubGroupName == "Postausgang");
        }

        /// <summary>
        /// Wires events only on the sent control (range combo, text filter) and the outgoing
        /// control (grid); each handler reloads whatever filter is active, not the one owning the
        /// control that raised the event.
        /// </summary>
        private void AttachToViewControlEvents()
        {
            // The direct cast means a missing "cmbRange" child yields null and the following
            // subscription throws, whereas txtFilter below is optional.
            ComboBox cmb = (ComboBox)this._sentA1.FindName("cmbRange");
            cmb.SelectionChanged += cmbRange_SelectionChanged;

            XamDataGrid grid = (XamDataGrid)this._outgoingA1.FindName("xdgData");
            grid.RecordsDeleting += this.xdgData_RecordsDeleting;

            TextBox txtFilter = (TextBox)this._sentA1.FindName("txtFilter");
            if (txtFilter != null)
            {
                txtFilter.TextChanged += txtFilter_TextChanged;
            }
        }

        /// <summary>
        /// Replaces the grid's own delete prompt: builds a delete query from the current selection,
        /// lets QueryDeleteConfirmation decide and word it, asks the user, and only then deletes
        /// and reloads.
        /// </summary>
        private void xdgData_RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            var cmd = new EveDataCommandQueryDeleteInformation()
            {
                DataItems = GetSelectedItems(true).ToList(),
                IsOutgoing = IsOutgoing(ActiveFilter)
            };

            // Goes through Execute, which routes this command type to QueryDeleteConfirmation to
            // fill CanDelete and QueryMessage.
            Execute(cmd);

            if (cmd.CanDelete)
            {
                if (MessageBox.Show(Window.GetWindow((DependencyObject)sender), cmd.QueryMessage,
                    Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // The rows actually deleted come from the grid's event records, not from the
                    // DataItems list built for the confirmation query.
                    List<EveMeldeDaten> records = (from x in e.Records select x.DataItem).Cast<EveMeldeDaten>().ToList();
                    this.Delete(new EveDataCommandDelete { DataItems = records });
                    // A full reload (updateCaptionOnly false) rebinds the grid and recomputes the
                    // button caption with the new count.
                    _ActiveFilter.LoadData(_ActiveFilter, false);
                }
                else
                {
                    // Cancelling stops the grid from removing the records itself when the user
                    // answers No.
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }

            // Suppresses the grid's built-in prompt because the message box above already asked;
            // Handled marks the event as processed here.
            e.DisplayPromptMessage = false;
            e.Handled = true;
        }

        /// <summary>
        /// Re-runs the active filter's loader, which reads the combo's new Tag in ApplyViewFilters.
        /// </summary>
        private void cmbRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Fires on every keystroke, so each change re-queries the database with the new substring.
        /// </summary>
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Matches by reference against each filter's own RadioButtonTool; an unknown sender throws
        /// KeyNotFoundException rather than returning null.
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
        /// The radio buttons' Checked handler; it only switches ActiveFilter and does not load data
        /// by itself.
        /// </summary>
        private void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }

        /// <summary>
        /// Creates one filter set of three radio buttons and three filters. The outgoing and sent
        /// filters work on EveMeldeDaten through FilterData and LoadData; the protocol filter works
        /// on EveMessageProtocol through FilterMessages and LoadProtocol. The rowCount argument is
        /// passed through but not used by the filter functions.
        /// </summary>
        private void CreateGroupFilters(string groupIdOutgoing, string subGroupNameOutgoing,
          string groupIdSent, string subGroupNameSent,
          string groupIdProtocols, string subGroupNameProtocols)
        {
            var rdo3 = new RadioButtonTool()
            {
                Caption = _MenuOutgoingRvBeaCaption
            };
            rdo3.Checked += new RoutedEventHandler(_Menu_Checked);
            var rdo4 = new RadioButtonTool()
            {
                Caption = _MenuOutgoingRvBeaCaption
            };
            rdo4.Checked += new RoutedEventHandler(_Menu_Checked);
            var rdo5 = new RadioButtonTool()
            {
                Caption = _MenuProtocolsRvBeaCaption
            };
            rdo5.Checked += new RoutedEventHandler(_Menu_Checked);

            // Outgoing filter, bound to the outgoing control, whose grid also carries the
            // RecordsDeleting handler.
            _GroupFilters.Add(new EveDataViewGroupFilter()
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = rdo3,
                ViewControl = this._outgoingA1,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataOutgoingRvBea(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });
            _GroupFilters.Add(new EveDataViewGroupFilter()
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = rdo4,
                ViewControl = this._sentA1,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataSentRvBea(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });
            // The protocol filter sets FilterMessages instead of FilterData, because LoadProtocol
            // queries a different entity.
            _GroupFilters.Add(new EveDataViewGroupFilter()
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = rdo5,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = (dataViewFilter, query, rowCount) => LoadDataProtocolsHealthInsuranceAag(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadProtocol(dataViewFilter, updateCaption)
            });
        }

        /// <summary>
        /// Called twice: the first set uses dedicated group ids with subgroup "rvBEA", the second
        /// puts all three under "grpShowAll" and tells them apart by subgroup name, which is what
        /// IsProtocol and IsOutgoing check. The final loop sets initial captions with
        /// updateCaptionOnly true; ActiveFilter is still null then, so no range or text filter
        /// applies, and LoadProtocol returns immediately.
        /// </summary>
        private void CreateGroupFilters()
        {
            _MenuOutgoingRvBeaCaption = _MenuProtocolsRvBeaCaption = "A1";

            CreateGroupFilters("grpOutgoing", "rvBEA",
                                  "grpSent", "rvBEA",
                                  "grpProtocol", "rvBEA");

            CreateGroupFilters("grpShowAll", "Postausgang",
                               "grpShowAll", "Gesendete Daten",
                              "grpShowAll", "Protokolle");

            foreach (var groupFilter in _GroupFilters)
            {
                groupFilter.LoadData(groupFilter, true);
            }
        }

        /// <summary>
        /// Keeps procedure-18 rows whose sending status is 1 or 7; the sent filter keeps the
        /// complementary statuses except 0, so a status-0 row appears in neither list.
        /// </summary>
        private IQueryable<EveMeldeDaten> LoadDataOutgoingRvBea(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x => (int)x.VerfahrensKuerzel == 18 &&
                   ((int)x.DatenSendung.VersandStatus == 1 || (int)x.DatenSendung.VersandStatus == 7));
        }

        private IQueryable<EveMeldeDaten> LoadDataSentRvBea(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x => (int)x.VerfahrensKuerzel == 18 &&
                   (int)x.DatenSendung.VersandStatus != 1 &&
                   (int)x.DatenSendung.VersandStatus != 7 &&
                   (int)x.DatenSendung.VersandStatus != 0);
        }

        /// <summary>
        /// Narrows protocols to method 18; range and text filters are applied earlier by
        /// ApplyViewFilters.
        /// </summary>
        private IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceAag(IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => (int)x.Method == 18);
        }

        /// <summary>
        /// Takes the first tab of a fresh A1Ribbon and removes it from that ribbon, because a WPF
        /// element can have only one parent and the host must be able to insert it into its own
        /// ribbon.
        /// </summary>
        private void CreateRibbonTab()
        {
            A1Ribbon ribbon = new A1Ribbon();
            _Ribbon = ribbon.xamRibbon;
            _RibbonTab = _Ribbon.Tabs[0];
            ribbon.xamRibbon.Tabs.Remove(_RibbonTab);
        }

        /// <summary>
        /// True when nothing is selected and the flag allows that to mean "all", or when the
        /// selected record count equals the number of EveMeldeDaten in the data source; e.g. 5 rows
        /// with 5 selected gives true, 5 rows with 2 selected gives false. With an empty data
        /// source and no selection, the second clause gives true even if the flag is false.
        /// </summary>
        private bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null) { return false; }
            return (ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0) && allowNoneSelectedAsAllSelected ||
                    ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count();
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of a known command type does not
        /// match and falls through to NotImplementedException.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                // Reloads the active filter with a full grid refresh; this throws if no filter has
                // been chosen yet.
                ActiveFilter.LoadData(ActiveFilter, false);
            }
            else if (command.GetType() == typeof(EveDataCommandQuerySendInformation))
            {
                var cmd = (EveDataCommandQuerySendInformation)command;

                this.QuerySendConfirmation(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryReceiveInformation))
            {
                var cmd = (EveDataCommandQueryReceiveInformation)command;

                this.QueryReceiveConfirmation(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandSend))
            {
                var cmd = (EveDataCommandSend)command;

                this.Send(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandReceive))
            {
                var cmd = (EveDataCommandReceive)command;

                this.Receive(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                var cmd = (EveDataCommandQueryDeleteInformation)command;

                this.QueryDeleteConfirmation(cmd);
            }

            else if (command.GetType() == typeof(EveDataCommandDelete))
            {
                var cmd = (EveDataCommandDelete)command;

                this.Delete(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandPrint))
            {
                var cmd = (EveDataCommandPrint)command;

                this.Print(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryTransferDetails))
            {
                var cmd = (EveDataCommandQueryTransferDetails)command;

                this.QueryTransferDetails(cmd);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Asks the Eve service for the details of the row's sending and appends its document text
        /// as one paragraph; cmd.InfoText must already hold a FlowDocument.
        /// </summary>
        private void QueryTransferDetails(EveDataCommandQueryTransferDetails cmd)
        {
            EveMeldeDaten snt = (EveMeldeDaten)cmd.DataItem;
            var details = App.Eve.EveGetSvDetails(snt.DatenSendung.EveDatenSendungId);
            cmd.InfoText.Blocks.Add(new Paragraph(new Run(details.Document)));
            }

        /// <summary>
        /// Returns silently unless the row's status is Gesendet; otherwise it validates the
        /// certificate and makes the same EveSvSend call that Send uses.
        /// </summary>
        private void Receive(EveDataCommandReceive cmd)
        {
            EveMeldeDaten snt = (EveMeldeDaten)cmd.DataItem;
            if (snt.DatenSendung.VersandStatus != EveVersandStatus.Gesendet) { return; }

            EveDataViewAll.ValidateItsgCert(snt);
            App.Eve.EveSvSend(snt.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Does nothing for protocol filters; for other rows only the A1 procedure is printable and
        /// anything else throws NotSupportedException.
        /// </summary>
        private void Print(EveDataCommandPrint cmd)
        {
            if (!IsProtocol(this.ActiveFilter))
            {
                EveMeldeDaten snt = (EveMeldeDaten)cmd.DataItem;

                if (snt.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.A1)
                {
                    PrintA1a(cmd.Report, snt, cmd);
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Accepts only reports whose ErstellDatum year is 2019: 2018 throws the "from 2019"
        /// message, and 2020 or later throws the per-year message. The report data is loaded
        /// through its own NHibernate session, which is disposed as soon as loading finishes.
        /// </summary>
        private void PrintA1a(Report report, EveMeldeDaten meldeDaten, EveDataCommandPrint cmd)
        {
            DateTime createdAt = meldeDaten.DatenSendung.MeldeDaten.ErstellDatum;
            int year = createdAt.Year;

            if (year < 2019)
            {
                throw new NotSupportedException("Berichtsausdruck für A1-Meldung wird erst ab 2019 unterstützt.");
            }

            if (year >= 2020)
            {
                throw new NotSupportedException(string.Format("Berichtsausdruck A1-Meldung für das Jahr {0} noch nicht unterstützt.", year));
            }

            using (ISession session = Quanedex.Common.DbUtil.DatabaseHelper.SessionFactory.OpenSession())
            {
                Quanedex.Common.Dialogs.Reports.Rv.A1.ReportA1.OnLoadReportData(session, report, meldeDaten, cmd.Outgoing);
            }
        }
        /// <summary>
        /// Casts all items first, so a non-EveMeldeDaten item throws before any database work; all
        /// deletions then share one DbAction session and a single commit at the end.
        /// </summary>
        private void Delete(EveDataCommandDelete cmd)
        {
            List<EveMeldeDaten> records = (from x in cmd.DataItems select x).Cast<EveMeldeDaten>().ToList();
            using (var dbAction = new DbAction())
            {
                foreach (var item in records)
                {
                    dbAction.Session.Delete(item);
                }
                dbAction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Protocol views refuse deletion with no message. When the command does not say whether
        /// all rows are selected, this asks IsAllSelected(false), so an empty selection is not
        /// treated as "all" here, unlike in the send query. Deletion also requires the command to
        /// come from an outgoing filter.
        /// </summary>
        private void QueryDeleteConfirmation(EveDataCommandQueryDeleteInformation cmd)
        {
            if (ActiveFilter != null && IsProtocol(ActiveFilter))
            {
                cmd.CanDelete = false;
                return;
            }

            string menuButtonText = _MenuOutgoingRvBeaCaption;

            var qry = (cmd.IsAllSelected ?? IsAllSelected(false)) ?
                         $"Sind Sie sicher, dass Sie alle {menuButtonText} aus dem Postausgang löschen wollen?" :
                         $"Sind Sie sicher, dass Sie die ausgewählten {menuButtonText} aus dem Postausgang löschen wollen?";

            var cnfTitle = $"Löschen der {menuButtonText}";

            var info = new FlowDocument();
            info.Blocks.Add(new Paragraph(new Run(cnfTitle)));

            cmd.QueryMessage = qry;
            // Both conditions are needed: the capability flag and the outgoing check made by the
            // caller; sent rows can never be deleted.
            cmd.CanDelete = Capabilities.CanDelete && cmd.IsOutgoing;
            cmd.InfoText = info;

        }

        private void Send(EveDataCommandSend cmd)
        {
            EveMeldeDaten snt = (EveMeldeDaten)cmd.DataItem;

            EveDataViewAll.ValidateItsgCert(snt);
            App.Eve.EveSvSend(snt.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Permits a status query only when the capability allows it, at least one item is given,
        /// and at least one of them has status Gesendet; e.g. three selected rows with none in
        /// Gesendet leave CanReceive false.
        /// </summary>
        private void QueryReceiveConfirmation(EveDataCommandQueryReceiveInformation cmd)
        {
            if (IsProtocol(this.ActiveFilter))
            {
                cmd.CanReceive = false;
                return;
            }

            string menuButtonText = _MenuOutgoingRvBeaCaption;

            string qry = IsAllSelected(true) ?
                    $"Sind Sie sicher, dass Sie den Status aller {menuButtonText} abfragen wollen?" :
                    $"Sind Sie sicher, dass Sie den Status der ausgewählten {menuButtonText} abfragen wollen?";

            var cnfTitle = $"Status-Abfrage der {menuButtonText}";

            var info = new FlowDocument();
            info.Blocks.Add(new Paragraph(new Run(cnfTitle)));

            var sel = cmd.DataItems.OfType<EveMeldeDaten>().ToList();
            // True when no selected item is in Gesendet status, so it is also true for an empty
            // selection.
            var onlyReceivedSelected = sel.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count() == 0;
            cmd.QueryMessage = qry;
            cmd.CanReceive = Capabilities.CanReceive && !onlyReceivedSelected && sel.Count != 0;
            cmd.InfoText = info;
        }

        /// <summary>
        /// Unlike delete and receive, permission here depends only on the capability flag once
        /// protocol views are excluded; the selection does not affect CanSend.
        /// </summary>
        private void QuerySendConfirmation(EveDataCommandQuerySendInformation cmd)
        {
            if (IsProtocol(this.ActiveFilter))
            {
                cmd.CanSend = false;
                return;
            }

            string menuButtonText = _MenuOutgoingRvBeaCaption;

            string qry = (cmd.IsAllSelected ?? IsAllSelected(true)) ?
                        $"Sind Sie sicher, dass Sie alle {menuButtonText} aus dem Postausgang versenden wollen?" :
                        $"Sind Sie sicher, dass Sie die ausgewählten {menuButtonText} aus dem Postausgang versenden wollen?";

            var cnfTitle = $"Versand der {menuButtonText}";

            var info = new FlowDocument();
            info.Blocks.Add(new Paragraph(new Run(cnfTitle)));

            cmd.QueryMessage = qry;
            cmd.CanSend = Capabilities.CanSend;
            cmd.InfoText = info;
        }

        /// <summary>
        /// Protocols have no caption count, so a caption-only call returns at once. A full load
        /// queries EveMessageProtocol, applies the view and protocol filters, materialises the list
        /// inside the session and binds it to the active filter's grid.
        /// </summary>
        private void LoadProtocol(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly) { return; }

            using (var dbAction = new DbAction())
            {
                var qry = dbAction.Session.Query<EveMessageProtocol>();

                qry = ApplyViewFilters(qry);

                // The flag is always false at this point, since true returned earlier.
                qry = dataViewFilter.FilterMessages(dataViewFilter, qry, updateCaptionOnly);

                var data = qry.ToList();

                this.ActiveGrid.DataContext = data;
            }
        }

        /// <summary>
        /// In caption-only mode it counts in the database and binds nothing; in full mode it loads
        /// the rows, binds them to the active grid and counts in memory. For non-outgoing filters
        /// only Gesendet rows are counted; e.g. a sent list with 10 rows of which 4 are Gesendet
        /// shows 10 rows but the caption "A1 (4)".
        /// </summary>
        private void LoadData(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            using (var dbAction = new DbAction())
            {
                var qry = dbAction.Session.Query<EveMeldeDaten>();
                qry = this.ApplyViewFilters(qry);

                int count;

                if (updateCaptionOnly)
                {
                    if (!IsOutgoing(dataViewFilter))
                    {
                        // Applied before FilterData so the count query already contains the status
                        // condition that full mode applies in memory.
                        qry = qry.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet);
                    }
                    qry = dataViewFilter.FilterData(dataViewFilter, qry, updateCaptionOnly);
                    count = qry.Count();
                }
                else
                {
                    qry = dataViewFilter.FilterData(dataViewFilter, qry, updateCaptionOnly);
                    var data = qry.ToList();

                    // Binds to the active filter's grid, not necessarily to the control of
                    // dataViewFilter.
                    this.ActiveGrid.DataContext = data;

                    count = data.Count;

                    if (!IsOutgoing(dataViewFilter))
                    {
                        count = data.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count();
                    }

                }

                // Both filter kinds are labelled with the outgoing caption; both captions are
                // "A1".
                UpdateButtonDescriptions(count, dataViewFilter.MenuButton, _MenuOutgoingRvBeaCaption);
            }
        }

        /// <summary>
        /// Reads the range combo and text box from the active filter's view control, so the filter
        /// in effect is that of the visible control, not of the filter being loaded. An unknown
        /// combo Tag adds no date condition.
        /// </summary>
        private IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
        {
            if (ActiveFilter == null) { return query; }

            DateTime now = DateTime.Now;

            ComboBox cmbFilter = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbFilter != null)
            {
                string selectedOption = (string)((ComboBoxItem)cmbFilter.SelectedItem).Tag;
                switch (selectedOption)
                {
                    case "all":
                        break;
                    case "last3":
                        // Ranges start at midnight; AddMonths clamps to month length, so three
                        // months back from the 31st lands on the 30th in a 30-day month.
                        var startDate = now.Date.AddMonths(-3);
                        query = query.Where(x => x.Timestamp >= startDate);
                        break;
                    case "last1":
                        var startDate2 = now.Date.AddMonths(-1);
                        query = query.Where(x => x.Timestamp >= startDate2);
                        break;
                    case "today":
                        var startDate3 = now.Date;
                        query = query.Where(x => x.Timestamp >= startDate3);
                        break;
                }
            }

            TextBox txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null)
            {
                if (!string.IsNullOrEmpty(txtFilter.Text))
                {
                    // The lambda reads txtFilter.Text, which the LINQ provider evaluates when the
                    // query is translated; a row matches if any of the five fields contains the
                    // text.
                    query = query.Where(x =>
                        x.FileNumber.Contains(txtFilter.Text) ||
                        x.FileName.Contains(txtFilter.Text) ||
                        x.DestinationName.Contains(txtFilter.Text) ||
                        x.DestinationEmail.Contains(txtFilter.Text) ||
                        x.DestinationId.Contains(txtFilter.Text));
                }
            }

            return query;
        }

        /// <summary>
        /// Same logic as the protocol overload, but the range applies to ErstellDatum and the text
        /// search covers four fields.
        /// </summary>
        private IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
        {
            if (ActiveFilter == null) { return query; }

            DateTime now = DateTime.Now;

            ComboBox cmbFilter = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbFilter != null)
            {
                string selectedOption = (string)((ComboBoxItem)cmbFilter.SelectedItem).Tag;
                switch (selectedOption)
                {
                    case "all":
                        break;
                    case "last3":
                        var startDate = now.Date.AddMonths(-3);
                        query = query.Where(x => x.ErstellDatum >= startDate);
                        break;
                    case "last1":
                        var startDate2 = now.Date.AddMonths(-1);
                        query = query.Where(x => x.ErstellDatum >= startDate2);
                        break;
                    case "today":
                        var startDate3 = now.Date;
                        query = query.Where(x => x.ErstellDatum >= startDate3);
                        break;
                }
            }

            TextBox txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null)
            {
                if (!string.IsNullOrEmpty(txtFilter.Text))
                {
                    query = query.Where(x =>
                        x.DateiNummer.Contains(txtFilter.Text) ||
                        x.DateiName.Contains(txtFilter.Text) ||
                        x.EmpfaengerName.Contains(txtFilter.Text) ||
                        x.EmpfaengerBN.Contains(txtFilter.Text));
                }
            }

            return query;
        }

        /// <summary>
        /// A count of 0 shows the bare text; e.g. count 4 with "A1" gives "A1 (4)".
        /// </summary>
        private void UpdateButtonDescriptions(int count, RadioButtonTool menuButton, string menuButtonText)
        {
            if (count != 0)
            {
                menuButton.Caption = string.Format("{0} ({1})",
                menuButtonText, count);
            }
            else
            {
                menuButton.Caption = menuButtonText;
            }
        }

        /// <summary>
        /// Returns an empty list when there is no grid or a protocol view is active; otherwise all
        /// rows, the rows of selected cells, or the selected records, in that order of precedence.
        /// </summary>
        public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected)
        {
            List<EveMeldeDaten> records = new List<EveMeldeDaten>();

            if (this.ActiveGrid == null) { return records; }

            if (IsProtocol(this.ActiveFilter))
            {
                return records;
            }
            else if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                records.AddRange(this.ActiveGrid.DataSource.OfType<EveMeldeDaten>());
            }
            else if (this.ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
            {
                records.AddRange((from x in ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record).OfType<DataRecord>() select x.DataItem).OfType<EveMeldeDaten>().Distinct());
            }
            else
            {
                // With the flag false and nothing selected, this yields an empty list; the direct
                // cast throws if a record's item is not EveMeldeDaten, unlike the OfType in the
                // cell branch.
                records.AddRange(from x in ActiveGrid.SelectedItems.Records.OfType<DataRecord>() select (EveMeldeDaten)x.DataItem);
            }

            return records;
        }

        /// <summary>
        /// Returns the tab detached in CreateRibbonTab; the same instance is returned on every
        /// call.
        /// </summary>
        public RibbonTabItem GetRibbonTab()
        {
            return _RibbonTab;
        }

        public IEnumerable<EveDataViewGroupFilter> GroupFilters
        {
            get { return _GroupFilters; }
        }

        /// <summary>
        /// Setting this only stores the filter; no data is loaded or rebound until a LoadData call.
        /// </summary>
        public EveDataViewGroupFilter ActiveFilter
        {
            get
            {
                return _ActiveFilter;
            }

            set
            {
                _ActiveFilter = value;
            }
        }

        /// <summary>
        /// Looks up "xdgData" in the active filter's view control on every access; since filter
        /// pairs share controls, two filters can return the same grid.
        /// </summary>
        private XamDataGrid ActiveGrid
        {
            get
            {
                if (ActiveFilter == null) { return null; }

                return (XamDataGrid)ActiveFilter.ViewControl.FindName("xdgData");
            }
        }

        public object FindRibbonControl(string name)
        {
            return _Ribbon.FindName(name);
        }

        public EveDataViewCapabilities Capabilities
        {
            get
            {
                return _Capabilities;
            }
        }

        /// <summary>
        /// Only the A1 procedure is claimed; deepSearch does not change the answer.
        /// </summary>
        public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
        {
            return verfahren == EveMeldeDatenVerfahrensKuerzel.A1;
        }

        /// <summary>
        /// Only the protocol filter under "grpShowAll" in the first tab is ignored; all other
        /// filters, including the protocol filter from the first set, behave normally.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
        {
            if (filter.ViewControl is ProtocolsHealthInsuranceFromDb)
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
