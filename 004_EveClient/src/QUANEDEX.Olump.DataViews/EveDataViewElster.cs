/*
 * Shows ELSTER entries for the LSA and LSB procedures in outbox, sent and protocol grids, and
 * handles the send, receive, delete and print commands for them. The constructor builds a ribbon
 * tab and twelve group filters, each pairing a radio button, a view control and a query delegate,
 * then wires the grid and filter-box events. Checking a button sets ActiveFilter, which every
 * loader, selection helper and command query reads. Loading applies the active view's date range
 * and text filter, then the filter's own delegate, and writes the row count back into the button
 * caption. Printing reads the stored XML, chooses between an older object model and the v11 schema
 * model by root namespace, groups the data blocks by version and builds generic print objects by
 * reflection for FastReport; cancellation entries are completed from payroll certificate rows in
 * the database.
 */
using QUANEDEX.Olump.Communication.ElsterMessagesControls;
using QUANEDEX.Olump.Data.Classes.Elster;
using QUANEDEX.Olump.DataCommand;
using Quanedex.Elster.Anmeldung;
using Quanedex.Elster.Lohn;
using Quanedex.Entities;
using Eve.DB;
using Eve.Exception;
using FastReport;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Ribbon;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace QUANEDEX.Olump.DataViews
{
    /// <summary>
    /// Implements IEveDataView. Instance state is the active filter, the ribbon objects, the view
    /// controls and the filter list; the capabilities, one serializer and the allowed namespace
    /// table are static and shared by all instances.
    /// </summary>
    public class EveDataViewElster : IEveDataView
    {
        #region Static Fields

        /// <summary>
        /// Shared by every instance and returned by Capabilities; the confirmation queries combine
        /// these flags with their own selection checks, so clearing one blocks that action in every
        /// filter.
        /// </summary>
        private static readonly EveDataViewCapabilities _capabilities;

        /// <summary>
        /// Created once because building an XmlSerializer for a type is costly; PrintEricLstb
        /// reuses it for every v11 certificate print.
        /// </summary>
        private static readonly XmlSerializer _ericLstbSerializer;
        /// <summary>
        /// Keys are the last segment of a model type's namespace as cut by GetKey. PrintEricLstb
        /// prints only groups whose key is listed, sending true entries to the cancellation path
        /// and false entries to the typed certificate path.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, bool> _allowedEricLStBNamespaces;

        #endregion Static Fields

        #region Private Fields

        /// <summary>
        /// Backing field of ActiveFilter; it stays null until a menu button is checked, so code
        /// reached before that has to cope with null.
        /// </summary>
        private EveDataViewGroupFilter _activeFilter;
        /// <summary>
        /// Set in CreateGroupFilters(). The outgoing and protocol captions of each procedure hold
        /// the same text, and this text is the base to which UpdateButtonDescriptions appends
        /// counts.
        /// </summary>
        private string _MenuOutgoingLstaCaption;
        private string _MenuOutgoingLstbCaption;
        private string _MenuProtocolsLstaCaption;
        private string _MenuProtocolsLstbCaption;
        /// <summary>
        /// Ribbon taken from ElsterRibbon, kept after its tab is detached so FindRibbonControl can
        /// still search it.
        /// </summary>
        private XamRibbon _Ribbon;
        private RibbonTabItem _RibbonTab;

        #endregion Private Fields

        /// <summary>
        /// View controls created with the instance. AttachToViewControlEvents looks up named
        /// children inside them, so they must exist before the constructor body runs, which field
        /// initializers ensure.
        /// </summary>
        readonly OutgoingLsta _OutgoingLsta = new OutgoingLsta();
        readonly OutgoingLstb _OutgoingLstb = new OutgoingLstb();
        readonly SentLsta _SentLsta = new SentLsta();
        readonly SentLstb _SentLstb = new SentLstb();

        /// <summary>
        /// One protocol control serves both protocol filters of both groups; only the
        /// FilterMessages delegate differs between them.
        /// </summary>
        readonly ProtocolsElsterFromDb _ProtocolsElster = new ProtocolsElsterFromDb();

        /// <summary>
        /// Filled by CreateGroupFilters() with twelve entries in a fixed order; GetFilterForSender
        /// searches it by button reference.
        /// </summary>
        readonly List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();
        #region Public Constructors

        /// <summary>
        /// Runs once before the first use of the class and fills the shared static fields.
        /// </summary>
        static EveDataViewElster()
        {
            _capabilities = new EveDataViewCapabilities
            {
                CanSend = true,
                CanReceive = true,
                CanDelete = true
            };

            _ericLstbSerializer = new XmlSerializer(typeof(Quanedex.Elster.Eric.Models.Lohn.Elster));

            _allowedEricLStBNamespaces = new Dictionary<string, bool> {
                // value = true: Stornoverfahren
                { "Lstb201701", false },
                { "Lstb201801", false },
                { "Lstb201901", false },
                { "Lstb_storno_000001", true }

            };
        }

        /// <summary>
        /// The order matters: the ribbon tab exists before the filters are built, and
        /// CreateGroupFilters() loads caption counts while ActiveFilter is still null, so no grid
        /// is touched; the event wiring comes last.
        /// </summary>
        public EveDataViewElster()
        {
            CreateRibbonTab();
            CreateGroupFilters();
            AttachToViewControlEvents();
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Tells the two procedures apart by caption prefix, not by group. Because the LSA protocol
        /// button carries the same caption, it also counts as LSA, and a caption with an appended
        /// count such as 'Lohnsteueranmeldungen (3)' still matches. The filter must not be null.
        /// </summary>
        bool IsLsta(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Caption.StartsWith(_MenuOutgoingLstaCaption);
        }

        /// <summary>
        /// True for the dedicated protocol group or for the 'Protokolle' subgroup inside the
        /// show-all group. A null filter counts as not a protocol, which lets callers pass
        /// ActiveFilter before any button has been checked.
        /// </summary>
        bool IsProtocol(EveDataViewGroupFilter groupFilter)
        {
            if (groupFilter == null)
                return false;

            return groupFilter.GroupId == "grpProtocol" || (groupFilter.GroupId == "grpShowAll" && groupFilter.SubGroupName == "Protokolle");
        }

        /// <summary>
        /// Same pattern for the outbox: the dedicated group or the show-all subgroup 'Postausgang'.
        /// Unlike IsProtocol, it dereferences the filter without a null check.
        /// </summary>
        static Boolean IsOutgoing(EveDataViewGroupFilter filter)
        {
            return filter.GroupId == "grpOutgoing" || (filter.GroupId == "grpShowAll" && filter.SubGroupName == "Postausgang");
        }
        /// <summary>
        /// Wires the range combo boxes and filter text boxes of both sent views and the delete
        /// event of both outgoing grids. The combo and text box lookups tolerate a missing element,
        /// but the grid casts do not, so each outgoing view must contain an element named xdgData.
        /// </summary>
        void AttachToViewControlEvents()
        {
            var cmbOutgoingLsta = (ComboBox)_SentLsta.FindName("cmbRange");
            if (cmbOutgoingLsta != null)
                cmbOutgoingLsta.SelectionChanged += CmbRangeSelectionChanged;
            var cmbSentLsta = (ComboBox)_SentLstb.FindName("cmbRange");
            if (cmbSentLsta != null)
                cmbSentLsta.SelectionChanged += CmbRangeSelectionChanged;

            ((XamDataGrid)_OutgoingLsta.FindName("xdgData")).RecordsDeleting += XdgDataRecordsDeleting;
            ((XamDataGrid)_OutgoingLstb.FindName("xdgData")).RecordsDeleting += XdgDataRecordsDeleting;

            var cmbOutgoingLstb = (TextBox)_SentLsta.FindName("txtFilter");
            if (cmbOutgoingLstb != null)
                cmbOutgoingLstb.TextChanged += txtFilter_TextChanged;
            var cmbSentLstb = (TextBox)_SentLstb.FindName("txtFilter");
            if (cmbSentLstb != null)
                cmbSentLstb.TextChanged += txtFilter_TextChanged;
        }

        /// <summary>
        /// Replaces the grid's own delete prompt. It asks QueryDeleteConfirmation through Execute
        /// whether the selection may be deleted, shows the question it produced and, on Yes,
        /// deletes the records the grid is about to remove and reloads the active filter; every
        /// other outcome cancels the grid deletion.
        /// </summary>
        void XdgDataRecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            // The permission check uses GetSelectedItems(true), so an empty selection is treated
            // as all rows, while the deletion below works on e.Records.
            var deleteData = new EveDataCommandQueryDeleteInformation
            {
                DataItems = GetSelectedItems(true).ToList(),
                IsOutgoing = IsOutgoing(ActiveFilter)
            };

            Execute(deleteData);

            if (deleteData.CanDelete)
            {
                var result = MessageBox.Show(Window.GetWindow((DependencyObject)sender), deleteData.QueryMessage, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    // The records are removed from the database before the grid finishes its own
                    // deletion; the reload afterwards replaces the grid's data context with a
                    // fresh query result.
                    Delete(new EveDataCommandDelete { DataItems = e.Records.Cast<DataRecord>().Select(x => x.DataItem).Cast<EveMeldeDaten>().ToList() });
                    _activeFilter.LoadData(_activeFilter, false);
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

            // In every branch the built-in prompt is suppressed and the event is marked handled,
            // since the question was already asked above.
            e.DisplayPromptMessage = false;
            e.Handled = true;
        }

        /// <summary>
        /// A change of range reloads the active filter in full mode, which rebuilds the grid and
        /// refreshes the active button's count; ActiveFilter is dereferenced directly, so a filter
        /// must have been checked.
        /// </summary>
        void CmbRangeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Reloads on every text change, so each typed character runs one database query.
        /// </summary>
        void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Maps a checked radio button back to its filter by reference; a button not created in
        /// CreateGroupFilters raises KeyNotFoundException.
        /// </summary>
        EveDataViewGroupFilter GetFilterForSender(object sender)
        {
            foreach (EveDataViewGroupFilter filter in _GroupFilters)
            {
                if (filter.MenuButton == sender)
                    return filter;
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Only switches the active filter; it does not load data itself.
        /// </summary>
        void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }




        /// <summary>
        /// Builds one set of six filters, outgoing, sent and protocol for each procedure, each with
        /// its own radio button. The sent buttons reuse the outgoing captions, and the protocol
        /// filters set FilterMessages and LoadProtocol instead of FilterData and LoadData. Both
        /// calls from CreateGroupFilters() use the same delegates, so the two sets differ only in
        /// group id, subgroup name and buttons.
        /// </summary>
        void CreateGroupFilters(String groupIdOutgoing, String subGroupNameOutgoing,
                                              String groupIdSent, String subGroupNameSent,
                                              String groupIdProtocols, String subGroupNameProtocols)
        {
            var menuOutgoingLsta = new RadioButtonTool
            {
                Caption = _MenuOutgoingLstaCaption
            };
            menuOutgoingLsta.Checked += _Menu_Checked;

            var menuSentLsta = new RadioButtonTool
            {
                Caption = _MenuOutgoingLstaCaption
            };
            menuSentLsta.Checked += _Menu_Checked;

            var menuOutgoingLstb = new RadioButtonTool
            {
                Caption = _MenuOutgoingLstbCaption
            };
            menuOutgoingLstb.Checked += _Menu_Checked;

            var menuSentLstb = new RadioButtonTool
            {
                Caption = _MenuOutgoingLstbCaption
            };
            menuSentLstb.Checked += _Menu_Checked;

            var menuProtocolsLsta = new RadioButtonTool
            {
                Caption = _MenuProtocolsLstaCaption
            };
            menuProtocolsLsta.Checked += _Menu_Checked;

            var menuProtocolsLstb = new RadioButtonTool
            {
                Caption = _MenuProtocolsLstbCaption
            };
            menuProtocolsLstb.Checked += _Menu_Checked;

            // Outgoing and sent filters pass only the query and the count flag on to their loader;
            // the dataViewFilter argument is not forwarded.
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuOutgoingLsta,
                ViewControl = _OutgoingLsta,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataOutgoingLsta(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });


            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuSentLsta,
                ViewControl = _SentLsta,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataSentLsta(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });

            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuOutgoingLstb,
                ViewControl = _OutgoingLstb,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataOutgoingLstb(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });

            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuSentLstb,
                ViewControl = _SentLstb,
                FilterData = (dataViewFilter, query, rowCount) => LoadDataSentLstb(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadData(dataViewFilter, updateCaption)
            });

            // Both protocol filters share _ProtocolsElster, so switching between them changes
            // which method filter runs but not the control that is shown.
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolsLsta,
                ViewControl = _ProtocolsElster,
                FilterMessages = (dataViewFilter, query, rowCount) => LoadDataProtocolsLsta(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadProtocol(dataViewFilter, updateCaption)
            });

            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolsLstb,
                ViewControl = _ProtocolsElster,
                FilterMessages = (dataViewFilter, query, rowCount) => LoadDataProtocolsLstb(query, rowCount),
                LoadData = (dataViewFilter, updateCaption) => LoadProtocol(dataViewFilter, updateCaption)
            });
        }

        /// <summary>
        /// Sets the captions first, because the six-argument overload copies them into the buttons.
        /// The two calls yield twelve filters: six in the 'grpOutgoing', 'grpSent' and
        /// 'grpProtocol' groups and six under 'grpShowAll', told apart there by subgroup name.
        /// </summary>
        void CreateGroupFilters()
        {
            _MenuOutgoingLstaCaption = _MenuProtocolsLstaCaption = "Lohnsteueranmeldungen";
            _MenuOutgoingLstbCaption = _MenuProtocolsLstbCaption = "Lohnsteuerbescheinigungen";

            CreateGroupFilters("grpOutgoing", "ELSTER", "grpSent", "ELSTER", "grpProtocol", "ELSTER");
            CreateGroupFilters("grpShowAll", "Postausgang", "grpShowAll", "Gesendete Daten", "grpShowAll", "Protokolle");

            // Caption-only load for each filter: the outgoing and sent buttons get their counts,
            // while the protocol filters return at once in LoadProtocol.
            foreach (var item in _GroupFilters)
            {
                item.LoadData(item, true);
            }
        }

        /// <summary>
        /// Outbox rule for LSA: only entries whose sending is Bereitgestellt or Fehlerhaft.
        /// </summary>
        static IQueryable<EveMeldeDaten> LoadDataOutgoingLsta(IQueryable<EveMeldeDaten> query, Boolean rowCount)
        {
            return query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSA && (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        /// <summary>
        /// Same outbox rule as LoadDataOutgoingLsta, for LSB.
        /// </summary>
        static IQueryable<EveMeldeDaten> LoadDataOutgoingLstb(IQueryable<EveMeldeDaten> query, Boolean rowCount)
        {
            return query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSB && (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        /// <summary>
        /// The sent rule is the complement of the outbox rule with Undefiniert also excluded, so an
        /// entry with any other status appears here.
        /// </summary>
        static IQueryable<EveMeldeDaten> LoadDataSentLsta(IQueryable<EveMeldeDaten> query, Boolean rowCount)
        {
            return query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSA && x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert);
        }

        /// <summary>
        /// When the full list is loaded, the sending and its transfers are fetched eagerly in the
        /// same query; for a count the joins are left out, since only the number of rows is needed.
        /// </summary>
        static IQueryable<EveMeldeDaten> LoadDataSentLstb(IQueryable<EveMeldeDaten> query, Boolean rowCount)
        {
            query = query.Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSB && x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert);

            if (!rowCount)
                query = query.Fetch(x => x.DatenSendung)
                    .ThenFetch(x => x.UebertragungenElster);

            return query;
        }

        /// <summary>
        /// Protocol entries are split by their Method value only; the date and text filters were
        /// already applied by ApplyViewFilters.
        /// </summary>
        IQueryable<EveMessageProtocol> LoadDataProtocolsLsta(IQueryable<EveMessageProtocol> query, Boolean rowCount)
        {
            return query.Where(x => x.Method == EveMeldeDatenVerfahrensKuerzel.LSA);
        }

        IQueryable<EveMessageProtocol> LoadDataProtocolsLstb(IQueryable<EveMessageProtocol> query, Boolean rowCount)
        {
            return query.Where(x => x.Method == EveMeldeDatenVerfahrensKuerzel.LSB);

        }

        /// <summary>
        /// Takes the first tab of a fresh ElsterRibbon and removes it from that ribbon, since a WPF
        /// element can have only one logical parent; the host adds the tab elsewhere through
        /// GetRibbonTab.
        /// </summary>
        void CreateRibbonTab()
        {
            ElsterRibbon ribbonContent = new ElsterRibbon();
            _Ribbon = ribbonContent.xamRibbon;

            _RibbonTab = _Ribbon.Tabs[0];
            ribbonContent.xamRibbon.Tabs.Remove(_RibbonTab);
        }

        /// <summary>
        /// True when nothing is selected and the caller lets that mean all, or when the number of
        /// selected records equals the number of EveMeldeDaten in the grid's data source. An empty
        /// grid with a data source therefore counts as all selected even when false is passed,
        /// since 0 equals 0.
        /// </summary>
        Boolean IsAllSelected(Boolean allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null)
                return false;

            return ((ActiveGrid.SelectedItems.Records.Count == 0
                      && ActiveGrid.SelectedItems.Cells.Count == 0) && allowNoneSelectedAsAllSelected)
                     || (ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count());
        }

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of any command type falls through to
        /// NotImplementedException. The query commands only fill fields of the passed object, for
        /// the caller to read afterwards.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                ActiveFilter.LoadData(ActiveFilter, false);
            }
            else if (command.GetType() == typeof(EveDataCommandQuerySendInformation))
            {
                var sendData = (EveDataCommandQuerySendInformation)command;
                QuerySendConfirmation(sendData);
            }
            else if (command.GetType() == typeof(EveDataCommandSend))
            {
                Send((EveDataCommandSend)command);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryReceiveInformation))
            {
                var receiveData = (EveDataCommandQueryReceiveInformation)command;
                QueryReceiveConfirmation(receiveData);
            }
            else if (command.GetType() == typeof(EveDataCommandReceive))
            {
                Receive((EveDataCommandReceive)command);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                var deleteData = (EveDataCommandQueryDeleteInformation)command;
                QueryDeleteConfirmation(deleteData);
            }
            else if (command.GetType() == typeof(EveDataCommandDelete))
            {
                Delete((EveDataCommandDelete)command);
            }
            else if (command.GetType() == typeof(EveDataCommandPrint))
            {
                var data = (EveDataCommandPrint)command;
                Print(data);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryTransferDetails))
            {
                QueryTransferDetails((EveDataCommandQueryTransferDetails)command);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Fills cmd.InfoText with one paragraph per stored error of the entry's sending, written
        /// as 'DateiName (FehlerCode): FehlerText' with the code part left out when it is empty;
        /// with no errors it adds a single status line instead.
        /// </summary>
        static void QueryTransferDetails(EveDataCommandQueryTransferDetails cmd)
        {
            var elster = (EveMeldeDaten)cmd.DataItem;

            List<EveDatenFehler> fehler;
            // The error list is read in its own short-lived DbAction and materialized before that
            // action closes.
            using (var dbAction = new DbAction())
                fehler = dbAction.Session.Query<EveDatenFehler>().Where(x => x.DatenSendung.EveDatenSendungId == elster.DatenSendung.EveDatenSendungId).ToList();

            var target = cmd.InfoText;
            if (fehler.Count == 0)
            {
                var sb = new StringBuilder();
                sb.Append(elster.DateiName);
                sb.Append(": ");
                // Every status other than Bereitgestellt takes the second text.
                if (elster.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt)
                    sb.Append("Die Meldung ist gültig und bereit zum Versand.");
                else
                    sb.Append("Die Meldung wurde erfolgreich versendet.");

                target.Blocks.Add(new Paragraph(new Run(sb.ToString())));
            }
            else
            {
                foreach (var item in fehler)
                {
                    var sb = new StringBuilder();
                    sb.Append(elster.DateiName);
                    if (!String.IsNullOrEmpty(item.FehlerCode))
                        sb.AppendFormat(" ({0})", item.FehlerCode);

                    sb.AppendFormat(": {0}", item.FehlerText);

                    target.Blocks.Add(new Paragraph(new Run(sb.ToString())));

                }
            }

        }

        /// <summary>
        /// Validates the certificate for the entry and hands its sending id to the send service;
        /// Send performs the same two steps.
        /// </summary>
        static void Receive(EveDataCommandReceive cmd)
        {
            var data = (EveMeldeDaten)cmd.DataItem;
            EveDataViewAll.ValidateElsterCert(data);
            App.Eve.EveSvSend(data.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Prints only outside protocol filters. The procedure of the entry, not the active filter,
        /// decides the path, and any value other than LSA goes to PrintLstb.
        /// </summary>
        void Print(EveDataCommandPrint cmd)
        {
            if (!IsProtocol(ActiveFilter))
            {
                var data = (EveMeldeDaten)cmd.DataItem;
                if (data.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSA)
                {
                    PrintLsta(cmd.Report, data, cmd);
                }
                else
                {
                    PrintLstb(cmd.Report, data, cmd);
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// A version is either a plain year or a year followed by two digits; dividing by 100
        /// strips the suffix, so 201901 gives 2019 while 2018 stays 2018.
        /// </summary>
        static Int32 GetYearForVersion(Int32 version)
        {
            return (version > 10000) ? version / 100 : version;
        }

        /// <summary>
        /// Gathers what every print path needs: the stored file bytes, the file number, send dates,
        /// the transfer ticket, the preview flag and the sender record. IsPreview is false only for
        /// Gesendet, Erfolgreich and VersendetRueckmeldungTeilweiseAbgewiesen, so every other
        /// status prints as a preview.
        /// </summary>
        static PrintElsterEricFileProperties GetTransferData(ISession session, EveMeldeDaten meldeDaten)
        {
            var transferProperties = new PrintElsterEricFileProperties { IsPreview = true };

            // Newest transfer by Timestamp over all record indexes; it feeds only Sendedatum,
            // while SendDate and TransferTicket below come from the newest transfer with
            // RecordIndex 0.
            var transferData = session.Query<EveUebertragungElster>().Where(x => x.DatenSendung.EveDatenSendungId == meldeDaten.DatenSendung.EveDatenSendungId).OrderByDescending(x => x.Timestamp).FirstOrDefault();
            // Refresh reloads the entry from this session, so status and transfers reflect the
            // database rather than the object held by the grid.
            session.Refresh(meldeDaten);
            transferProperties.GenericElsterInfo = new GenericElsterInfo { Dateinummer = meldeDaten.DateiNummer, Sendedatum = (transferData == null) ? null : (DateTime?)transferData.Timestamp };
            transferProperties.IsPreview = (meldeDaten.DatenSendung.VersandStatus != EveVersandStatus.Gesendet && meldeDaten.DatenSendung.VersandStatus != EveVersandStatus.Erfolgreich && meldeDaten.DatenSendung.VersandStatus != EveVersandStatus.VersendetRueckmeldungTeilweiseAbgewiesen);
            transferProperties.TransferTicket = meldeDaten.DatenSendung.UebertragungenElster.OrderByDescending(x => x.Timestamp).FirstOrDefault(x => x.RecordIndex == 0)?.TransferTicket;
            transferProperties.SendDate = meldeDaten.DatenSendung.UebertragungenElster.OrderByDescending(x => x.Timestamp).FirstOrDefault(x => x.RecordIndex == 0)?.Timestamp;
            transferProperties.FileData = meldeDaten.Daten;

            // The sender comes from the separate payroll database through a stateless session;
            // Single throws unless exactly one row has the client's sender id.
            using (var lohnStatelessSession = Eve.EveMain.GetLohnSessionFactory().OpenStatelessSession())
                transferProperties.DatenLieferant = lohnStatelessSession.Query<AbsenderOnlineversand>().Single(x => x.Id == meldeDaten.Mandant.Absender.Id);


            return transferProperties;
        }

        /// <summary>
        /// Prints an LSA entry. The file must parse as XML, otherwise an ElsterException is raised;
        /// a root in the v11 namespace goes to PrintEricLsta, and anything else is read with the
        /// older Anmeldung model and printed group by group.
        /// </summary>
        static void PrintLsta(Report report, EveMeldeDaten meldedaten, EveDataCommandPrint cmd)
        {
            using (var dbAction = new DbAction())
            {
                var transferData = GetTransferData(dbAction.Session, meldedaten);

                XDocument elsterDoc;
                // Any parse failure, whatever its exception type, becomes the same
                // ElsterException.
                try
                {
                    using (var ms = new MemoryStream(transferData.FileData))
                        elsterDoc = XDocument.Load(ms);
                }
                catch
                {
                    throw new ElsterException("Die alten ELSTER-Meldungen im Perfidia-Format können nicht mehr gedruckt werden.");
                }

                if (elsterDoc.Root == null)
                    throw new ElsterException("Die alten ELSTER-Meldungen im Perfidia-Format können nicht mehr gedruckt werden.");

                if (elsterDoc.Root.Name.Namespace.NamespaceName == "http://www.elster.de/elsterxml/schema/v11")
                {
                    PrintEricLsta(report, elsterDoc, transferData, cmd);
                    return;
                }

                // A fresh serializer per call. XmlSerializer throws InvalidOperationException when
                // the document does not fit the model, and that is turned into a user message.
                var serializer = new XmlSerializer(typeof(Quanedex.Elster.Anmeldung.Elster));

                Quanedex.Elster.Anmeldung.Elster elsterData;
                try
                {
                    using (var reader = elsterDoc.CreateReader())
                        elsterData = (Quanedex.Elster.Anmeldung.Elster)serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    throw new ElsterException("Die Daten liegen nicht im Format der offenen ELSTER-Schnittstelle vor.");
                }

                // Blocks are grouped by DatensatzVersion because each version has its own
                // generated types. The key also builds the type name, so a version with no
                // matching LStA namespace gives a null type and MakeGenericType throws.
                foreach (var group in elsterData.DatenTeil.ToList().GroupBy(x => x.Nutzdaten.Anmeldungssteuern.DatensatzVersion))
                {
                    var infoType = Type.GetType($"Quanedex.Elster.Anmeldung.LStA{@group.Key}.AnmeldungssteuernCType, Quanedex.Elster.Anmeldung");

                    // The print classes are generic over that version type, so they are built at
                    // runtime; the property names set below as strings must match the nested print
                    // classes exactly.
                    var printElsterLStAType = typeof(PrintXmlLStA<>).MakeGenericType(infoType);
                    var printRecordType = typeof(PrintXmlRecordLStA<>).MakeGenericType(infoType);
                    var reportData = Activator.CreateInstance(typeof(List<>).MakeGenericType(printRecordType));

                    foreach (var elsterBlock in @group)
                    {
                        var printRecordInstance = Activator.CreateInstance(printRecordType);
                        printRecordInstance.GetType().GetProperty("Block").SetValue(printRecordInstance, elsterBlock);
                        printRecordInstance.GetType().GetProperty("Item").SetValue(printRecordInstance, elsterBlock.Nutzdaten.Anmeldungssteuern);

                        reportData.GetType().GetMethod("Add").Invoke(reportData, new object[] { printRecordInstance });
                    }

                    var printDataInstance = Activator.CreateInstance(printElsterLStAType);
                    printDataInstance.GetType().GetProperty("Info").SetValue(printDataInstance, transferData.GenericElsterInfo);
                    printDataInstance.GetType().GetProperty("IsPreview").SetValue(printDataInstance, transferData.IsPreview);
                    printDataInstance.GetType().GetProperty("Document").SetValue(printDataInstance, elsterData);
                    printDataInstance.GetType().GetProperty("SendDate").SetValue(printDataInstance, transferData.SendDate);
                    printDataInstance.GetType().GetProperty("TransferTicket").SetValue(printDataInstance, transferData.TransferTicket);
                    printDataInstance.GetType().GetProperty("Records").SetValue(printDataInstance, reportData);
                    printDataInstance.GetType().GetProperty("AppSettings").SetValue(printDataInstance, Eve.EveMain.Instance.GetSettings());
                    printDataInstance.GetType().GetProperty("DatenLieferant").SetValue(printDataInstance, transferData.DatenLieferant);

                    var list = Activator.CreateInstance(typeof(List<>).MakeGenericType(printElsterLStAType));
                    list.GetType().GetMethod("Add").Invoke(list, new object[] { printDataInstance });

                    // Data sources are cleared and registered again per group, so the loaded
                    // report sees only this group's single print object under 'DataLStA'.
                    report.Dictionary.DataSources.Clear();
                    report.RegisterData((IEnumerable)list, "DataLStA");
                    // The year check runs after registering; for version 201901 the year is 2019
                    // and the method throws before loading a report, while groups prepared earlier
                    // stay in the report.
                    var versionNumber = Convert.ToInt32(@group.Key);
                    var year = GetYearForVersion(versionNumber);
                    if (year >= 2019)
                        throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird in dieser Version noch nicht unterstützt.");

                    // A missing report file skips this group without an error.
                    var reportFile = App.GetReportForYear(versionNumber, "Elster", "SentLStA.frx");
                    if (reportFile != null)
                    {
                        report.Load(reportFile);

                        // In designer mode the report is only loaded, not prepared, so with
                        // several groups only the last loaded layout remains. Prepare(true)
                        // appends pages to those already prepared, so the groups add up to one
                        // document.
                        if (!cmd.ShowDesigner)
                        {
                            App.SetWatermarks(report, cmd.Outgoing);
                            report.Prepare(true);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Prints a v11 LSA file. The version attribute of the first Anmeldungssteuern element
        /// drives the year check, the model type and the report file name; First throws if the
        /// document has no such attribute.
        /// </summary>
        static void PrintEricLsta(Report report, XDocument elsterDoc, PrintElsterEricFileProperties properties, EveDataCommandPrint cmd)
        {
            var nss = XNamespace.Get("http://www.elster.de/elsterxml/schema/v11");
            var version = elsterDoc.Element(nss + "Elster").Elements(nss + "DatenTeil").Elements(nss + "Nutzdatenblock")
                .Elements(nss + "Nutzdaten").Elements(nss + "Anmeldungssteuern").Attributes("version").Select(x => x.Value).First();

            // Parsed as an integer: 201901 gives year 2019 and passes, while a version for 2020 or
            // later throws.
            var versionNumber = int.Parse(version, CultureInfo.GetCultureInfo("de-DE"));
            var year = GetYearForVersion(versionNumber);
            if (year >= 2020)
                throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird in dieser Version noch nicht unterstützt.");



            // Tries the namespace for the full version first, then the one for its first four
            // characters; for '201901' that is LStA201901, then LStA2019. First throws when
            // neither type exists, and Substring needs at least four characters.
            var ericLstAType = new[] {
                $"Quanedex.Elster.Eric.Models.Anmeldung.LStA{version}.Elster, Quanedex.Elster.Eric.Models",
                $"Quanedex.Elster.Eric.Models.Anmeldung.LStA{version.Substring(0, 4)}.Elster, Quanedex.Elster.Eric.Models" }
                .Select(x => Type.GetType(x, false)).First(x => x != null);

            var serializer = new XmlSerializer(ericLstAType);

            object elsterData;
            using (var reader = elsterDoc.CreateReader())
                elsterData = serializer.Deserialize(reader);

            // The block and payload types are looked up in the namespace and assembly of the
            // Elster type just found, so all three come from one schema version.
            var ndbType = Type.GetType($"{ericLstAType.Namespace}.NutzdatenblockCType, {ericLstAType.Assembly.GetName().Name}");
            var anmeldungssteuernType = Type.GetType($"{ericLstAType.Namespace}.AnmeldungssteuernCType, {ericLstAType.Assembly.GetName().Name}");

            var printElsterLStAType = typeof(PrintEricXmlLStA<,,>).MakeGenericType(ericLstAType, ndbType, anmeldungssteuernType);
            var printRecordType = typeof(PrintEricXmlRecordLStA<,>).MakeGenericType(ndbType, anmeldungssteuernType);
            var reportData = Activator.CreateInstance(typeof(List<>).MakeGenericType(printRecordType));

            // Unlike PrintLsta, all blocks go into a single print object with no grouping by
            // version, and each property is read by name through reflection.
            foreach (var elsterBlock in elsterData.GetType().GetProperty("DatenTeil").GetValue(elsterData) as IEnumerable)
            {
                var printRecordInstance = Activator.CreateInstance(printRecordType);

                printRecordInstance.GetType().GetProperty("Block").SetValue(printRecordInstance, elsterBlock);

                var blockNutzdaten = (object)elsterBlock.GetType().GetProperty("Nutzdaten").GetValue(elsterBlock);
                var blockAnmeldungssteuern = blockNutzdaten.GetType().GetProperty("Anmeldungssteuern").GetValue(blockNutzdaten);

                printRecordInstance.GetType().GetProperty("Item").SetValue(printRecordInstance, blockAnmeldungssteuern);

                reportData.GetType().GetMethod("Add").Invoke(reportData, new object[] { printRecordInstance });
            }

            var printDataInstance = Activator.CreateInstance(printElsterLStAType);
            printDataInstance.GetType().GetProperty("Info").SetValue(printDataInstance, properties.GenericElsterInfo);
            printDataInstance.GetType().GetProperty("IsPreview").SetValue(printDataInstance, properties.IsPreview);
            printDataInstance.GetType().GetProperty("Document").SetValue(printDataInstance, elsterData);
            printDataInstance.GetType().GetProperty("SendDate").SetValue(printDataInstance, properties.SendDate);
            printDataInstance.GetType().GetProperty("TransferTicket").SetValue(printDataInstance, properties.TransferTicket);
            printDataInstance.GetType().GetProperty("Records").SetValue(printDataInstance, reportData);
            printDataInstance.GetType().GetProperty("AppSettings").SetValue(printDataInstance, Eve.EveMain.Instance.GetSettings());
            printDataInstance.GetType().GetProperty("DatenLieferant").SetValue(printDataInstance, properties.DatenLieferant);

            var list = Activator.CreateInstance(typeof(List<>).MakeGenericType(printElsterLStAType));
            list.GetType().GetMethod("Add").Invoke(list, new object[] { printDataInstance });

            report.Dictionary.DataSources.Clear();
            report.RegisterData((IEnumerable)list, "DataLStA");
            // The layout is looked up by the same version text used for the type, as
            // Data/Reports/Eric/Anmeldung/LStA{version}.frx; if it is not found, nothing is loaded
            // or prepared.
            var reportFile1 = Quanedex.Common.DOffice.FindPathFor(Path.Combine("Data", "Reports", "Eric", "Anmeldung", $"LStA{version}.frx"));
            if (reportFile1 != null)
            {
                report.Load(reportFile1);
                if (!cmd.ShowDesigner)
                {
                    App.SetWatermarks(report, cmd.Outgoing);
                    report.Prepare(true);
                }
            }
        }

        /// <summary>
        /// Prints an LSB entry: the same parse and namespace checks as PrintLsta, then one pass per
        /// certificate version and a final pass for any cancellation entries in the blocks.
        /// </summary>
        static void PrintLstb(Report report, EveMeldeDaten meldedaten, EveDataCommandPrint cmd)
        {
            using (var dbAction = new DbAction())
            {
                var transferData = GetTransferData(dbAction.Session, meldedaten);

                XDocument elsterDoc;
                try
                {
                    using (var ms = new MemoryStream(transferData.FileData))
                        elsterDoc = XDocument.Load(ms);
                }
                catch
                {
                    throw new ElsterException("Die alten ELSTER-Meldungen im Perfidia-Format können nicht mehr gedruckt werden.");
                }

                if (elsterDoc.Root == null)
                    throw new ElsterException("Die alten ELSTER-Meldungen im Perfidia-Format können nicht mehr gedruckt werden.");

                if (elsterDoc.Root.Name.Namespace.NamespaceName == "http://www.elster.de/elsterxml/schema/v11")
                {
                    PrintEricLstb(dbAction.Session, report, elsterDoc, transferData, cmd);
                    return;
                }

                var serializer = new XmlSerializer(typeof(Quanedex.Elster.Lohn.Elster));

                Quanedex.Elster.Lohn.Elster elsterData;
                try
                {
                    using (var reader = elsterDoc.CreateReader())
                        elsterData = (Quanedex.Elster.Lohn.Elster)serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    throw new ElsterException("Die Daten liegen nicht im Format der offenen ELSTER-Schnittstelle vor.");
                }

                var blocks = elsterData.DatenTeil.ToList();
                // Flattens each block's items that implement ILohnsteuerBescheinigung, keeps the
                // owning block with each item and groups by the item's ElementVersion; items of
                // other types, such as cancellations, are not part of these groups.
                foreach (var group in blocks.SelectMany(x => x.Nutzdaten.Items.OfType<ILohnsteuerBescheinigung>(), (x, c) => new { Ndb = x, Data = c }).GroupBy(x => (x.Data).ElementVersion))
                {
                    var infoType = Type.GetType($"Quanedex.Elster.Lohn.LStB{@group.Key}.lstb_LohnsteuerbescheinigungCType, Quanedex.Elster.Lohn");

                    var printElsterLStBType = typeof(PrintXmlLStB<>).MakeGenericType(infoType);
                    var printRecordType = typeof(PrintXmlRecordLStB<>).MakeGenericType(infoType);
                    var reportData = Activator.CreateInstance(typeof(List<>).MakeGenericType(printRecordType));

                    foreach (var elsterBlock in @group)
                    {
                        var printRecordInstance = Activator.CreateInstance(printRecordType);
                        printRecordInstance.GetType().GetProperty("Block").SetValue(printRecordInstance, elsterBlock.Ndb);
                        printRecordInstance.GetType().GetProperty("Item").SetValue(printRecordInstance, elsterBlock.Data);

                        reportData.GetType().GetMethod("Add").Invoke(reportData, new object[] { printRecordInstance });
                    }

                    var printDataInstance = Activator.CreateInstance(printElsterLStBType);
                    printDataInstance.GetType().GetProperty("Info").SetValue(printDataInstance, transferData.GenericElsterInfo);
                    printDataInstance.GetType().GetProperty("IsPreview").SetValue(printDataInstance, transferData.IsPreview);
                    printDataInstance.GetType().GetProperty("Document").SetValue(printDataInstance, elsterData);
                    printDataInstance.GetType().GetProperty("SendDate").SetValue(printDataInstance, transferData.SendDate);
                    printDataInstance.GetType().GetProperty("TransferTicket").SetValue(printDataInstance, transferData.TransferTicket);
                    printDataInstance.GetType().GetProperty("Records").SetValue(printDataInstance, reportData);
                    printDataInstance.GetType().GetProperty("AppSettings").SetValue(printDataInstance, Eve.EveMain.Instance.GetSettings());
                    printDataInstance.GetType().GetProperty("DatenLieferant").SetValue(printDataInstance, transferData.DatenLieferant);

                    var list = Activator.CreateInstance(typeof(List<>).MakeGenericType(printElsterLStBType));
                    list.GetType().GetMethod("Add").Invoke(list, new object[] { printDataInstance });

                    report.Dictionary.DataSources.Clear();
                    report.RegisterData((IEnumerable)list, "DataLStB");
                    var versionNumber = Convert.ToInt32(@group.Key);
                    var year = GetYearForVersion(versionNumber);
                    // Same year cut-off as for LSA.
                    if (year >= 2019)
                        throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird in dieser Version noch nicht unterstützt.");

                    var reportFile = App.GetReportForYear(versionNumber, "Elster", "SentLStB.frx");
                    if (reportFile != null)
                    {
                        report.Load(reportFile);

                        if (!cmd.ShowDesigner)
                        {
                            App.SetWatermarks(report, cmd.Outgoing);
                            report.Prepare(true);
                        }
                    }
                }

                // Cancellations are read from the same blocks. GetLstbStorno returns null when
                // there are none, and this pass is then skipped; the report version comes from the
                // first entry.
                IList<LStBStorno> stornoData = GetLstbStorno(dbAction.Session, blocks);
                if (stornoData != null && stornoData.Count > 0)
                {
                    report.Dictionary.DataSources.Clear();
                    report.RegisterData(stornoData, "DataLStBStorno");

                    var reportFile = App.GetReportForYear(stornoData.First().ReportVersion, "Elster", "SentLStBStorno.frx");
                    if (reportFile != null)
                    {
                        report.Load(reportFile);

                        if (!cmd.ShowDesigner)
                        {
                            App.SetWatermarks(report, cmd.Outgoing);
                            report.Prepare(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints a v11 LSB file. Items are grouped into consecutive runs by the last segment of
        /// their model namespace; runs with an unknown key are skipped, and the print throws only
        /// when no run has a known key.
        /// </summary>
        static void PrintEricLstb(ISession session, Report report, XDocument elsterDoc, PrintElsterEricFileProperties properties, EveDataCommandPrint cmd)
        {
            Quanedex.Elster.Eric.Models.Lohn.Elster elsterData;
            using (var reader = elsterDoc.CreateReader())
            {
                elsterData = (Quanedex.Elster.Eric.Models.Lohn.Elster)_ericLstbSerializer.Deserialize(reader);
            }

            var blocks = elsterData.DatenTeil.ToList();
            // CreateGroups keeps document order and starts a new group at every change of key, so
            // a key that reappears after another one yields a second group and a second report
            // pass.
            var ev = CreateGroups<String, (Quanedex.Elster.Eric.Models.Lohn.NutzdatenblockCType ndb, Object data)>(blocks.SelectMany(x => x.Nutzdaten.Items, (x, c) => (x, c)), x => GetKey(x.data.GetType().Namespace)).ToList();
            if (ev.Where(x => _allowedEricLStBNamespaces.ContainsKey(x.Key)).Count() == 0)
                throw new NotSupportedException("Berichtsausdruck für das Jahr wird in dieser Version noch nicht unterstützt.");

            foreach (var group in ev)
            {
                if (_allowedEricLStBNamespaces.ContainsKey(group.Key))
                {
                    var key = group.Key;
                    // The table value decides the path: false for certificate namespaces, true for
                    // the cancellation namespace.
                    if (_allowedEricLStBNamespaces.ContainsKey(key) && _allowedEricLStBNamespaces[key] == false)
                    {
                        // The concrete print type comes from the first element of the run, so
                        // every item in the run must be of that type for the Item setter below to
                        // accept it.
                        var infoType = group.First().data.GetType();

                        var printElsterLStBType = typeof(PrintEricXmlLStB<>).MakeGenericType(infoType);
                        var printRecordType = typeof(PrintEricXmlRecordLStB<>).MakeGenericType(infoType);
                        var reportData = Activator.CreateInstance(typeof(List<>).MakeGenericType(printRecordType));

                        foreach (var x in group)
                        {
                            var printRecordInstance = Activator.CreateInstance(printRecordType);
                            printRecordInstance.GetType().GetProperty("Block").SetValue(printRecordInstance, x.ndb);
                            printRecordInstance.GetType().GetProperty("Item").SetValue(printRecordInstance, x.data);

                            reportData.GetType().GetMethod("Add").Invoke(reportData, new object[] { printRecordInstance });
                        }

                        var printDataInstance = Activator.CreateInstance(printElsterLStBType);
                        printDataInstance.GetType().GetProperty("Info").SetValue(printDataInstance, properties.GenericElsterInfo);
                        printDataInstance.GetType().GetProperty("IsPreview").SetValue(printDataInstance, properties.IsPreview);
                        printDataInstance.GetType().GetProperty("Document").SetValue(printDataInstance, elsterData);
                        printDataInstance.GetType().GetProperty("SendDate").SetValue(printDataInstance, properties.SendDate);
                        printDataInstance.GetType().GetProperty("TransferTicket").SetValue(printDataInstance, properties.TransferTicket);
                        printDataInstance.GetType().GetProperty("Records").SetValue(printDataInstance, reportData);
                        printDataInstance.GetType().GetProperty("AppSettings").SetValue(printDataInstance, Eve.EveMain.Instance.GetSettings());
                        printDataInstance.GetType().GetProperty("DatenLieferant").SetValue(printDataInstance, properties.DatenLieferant);

                        var list = Activator.CreateInstance(typeof(List<>).MakeGenericType(printElsterLStBType));
                        list.GetType().GetMethod("Add").Invoke(list, new object[] { printDataInstance });

                        report.Dictionary.DataSources.Clear();
                        report.RegisterData((IEnumerable)list, "DataLStB");
                    }
                    else
                    {
                        // Cancellation runs go through the v11 overload of GetLstbStorno, which
                        // also looks up the matching database certificates.
                        var stornoData = GetLstbStorno(session, group.Select(x => x.ndb).ToList());

                        report.Dictionary.DataSources.Clear();
                        report.RegisterData(stornoData, "DataLStBStorno");
                    }

                    // The report file is named after the key, for example Lstb201801.frx under
                    // Data/Reports/Eric/ElsterLohn, and is loaded and prepared the same way for
                    // both branches.
                    var reportFile1 = Quanedex.Common.DOffice.FindPathFor(Path.Combine("Data", "Reports", "Eric", "ElsterLohn", $"{key}.frx"));
                    if (reportFile1 != null)
                    {
                        report.Load(reportFile1);
                        if (!cmd.ShowDesigner)
                        {
                            App.SetWatermarks(report, cmd.Outgoing);
                            report.Prepare(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text after the last dot, so 'A.B.Lstb201801' gives 'Lstb201801'; without a
        /// dot LastIndexOf gives -1 and the whole string is returned.
        /// </summary>
        static String GetKey(String typeNs)
        {
            var index = typeNs.LastIndexOf('.');

            return typeNs.Substring(index + 1);
        }

        /// <summary>
        /// Minimal IGrouping over a list handed in by CreateGroups. It keeps that list instead of
        /// copying it, and CreateGroups starts a new list after yielding each group, so groups
        /// never share items.
        /// </summary>
        private sealed class EricItemGroup<TKey, T> : IGrouping<TKey, T>
        {
            private readonly List<T> _items;

            public EricItemGroup(TKey key, List<T> items)
            {
                _items = items;
                Key = key;
            }

            public IEnumerator<T> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            public TKey Key { get; }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }


        /// <summary>
        /// Splits a sequence into runs of equal key in input order, unlike GroupBy: keys A, A, B, A
        /// yield [A, A], [B], [A]. The first comparison is against default(TKey), so for strings
        /// the first item opens a group unless its key is null, in which case it simply joins the
        /// initial run. Empty input yields nothing, and as an iterator it runs only when
        /// enumerated, here by ToList.
        /// </summary>
        static IEnumerable<IGrouping<TKey, T>> CreateGroups<TKey, T>(IEnumerable<T> items, Func<T, TKey> getTypeDelegate)
        {
            var currentType = default(TKey);
            var itemsInGroup = new List<T>();
            var comparer = Comparer<TKey>.Default;
            foreach (var item in items)
            {
                var itemType = getTypeDelegate(item);
                // Comparer<string>.Default compares strings by culture rules, so keys that compare
                // equal under the current culture end up in the same run.
                if (comparer.Compare(currentType, itemType) != 0)
                {
                    if (itemsInGroup.Count != 0)
                    {
                        yield return new EricItemGroup<TKey, T>(currentType, itemsInGroup);
                        itemsInGroup = new List<T>();
                    }
                    currentType = itemType;
                }
                itemsInGroup.Add(item);
            }
            // Flushes the last run, which the loop never yields by itself.
            if (itemsInGroup.Count != 0)
            {
                yield return new EricItemGroup<TKey, T>(currentType, itemsInGroup);
            }
        }

        /// <summary>
        /// Older-model cancellations: only entries with Zuflussjahr 2017 are taken, and none at all
        /// gives null rather than an empty list. Each entry is mapped from the XML and then
        /// completed from the database by the list overload.
        /// </summary>
        static IList<LStBStorno> GetLstbStorno(ISession session, IReadOnlyCollection<Quanedex.Elster.Lohn.NutzdatenblockCType> bloecke)
        {
            var stornopositionen = bloecke.SelectMany(x => x.Nutzdaten.Items.OfType<Quanedex.Elster.Lohn.LStBStornoV1.StornierungCType>()).Where(x => Convert.ToInt32(x.Zuflussjahr) == 2017).ToList();
            if (stornopositionen.Count == 0)
                return null;

            var stornoInfo = stornopositionen.Select(x => new LStBStorno
            {
                Jahr = Convert.ToInt32(x.Zuflussjahr),
                Etin = x.Allgemein.ETIN,
                IdNr = x.Allgemein.IdNr,
                Ordnungsmerkmal = x.Allgemein.Ordnungsmerkmal,
                StornoId = x.Anweisung.KmId,
                UrsprungId = x.Anweisung.RefKmId,
                FirmaName = x.Arbeitgeber.ArbGName
            }).ToList();

            GetLstbStorno(session, stornoInfo);

            return stornoInfo;
        }

        /// <summary>
        /// v11 cancellations from Zuflussjahr 2017 on. If any entry is from 2019 or later, the
        /// whole print is refused with NotSupportedException.
        /// </summary>
        static IList<LStBStorno> GetLstbStorno(ISession session, IReadOnlyCollection<Quanedex.Elster.Eric.Models.Lohn.NutzdatenblockCType> bloecke)
        {
            var stornopositionen = bloecke.SelectMany(x => x.Nutzdaten.Items.OfType<Quanedex.Elster.Eric.Models.Lohn.Lstb_storno_000001.StornierungCType>()).Where(x => Convert.ToInt32(x.Zuflussjahr) > 2016).ToList();
            if (stornopositionen.Count == 0)
                return null;

            var stornoInfo = stornopositionen.Select(x => new LStBStorno
            {
                Jahr = Convert.ToInt32(x.Zuflussjahr),
                Etin = x.Allgemein.ETIN,
                IdNr = x.Allgemein.IdNr,
                Ordnungsmerkmal = x.Allgemein.Ordnungsmerkmal,
                StornoId = x.Anweisung.KmId,
                UrsprungId = x.Anweisung.RefKmId,
                FirmaName = x.Arbeitgeber.ArbGName
            }).ToList();

            if (stornoInfo.Select(x => x.Jahr).Distinct().Where(x => x >= 2019).ToList().Count > 0)
                throw new NotSupportedException("Dateien aus dem 2019 werden in dieser Version noch nicht unterstützt.");

            GetLstbStorno(session, stornoInfo);

            return stornoInfo;
        }

        /// <summary>
        /// Completes each cancellation from payroll certificates. One query loads all certificates
        /// whose KmId matches a StornoId, then the original is looked up per entry; entries with no
        /// matching certificate keep only the XML values, and StornoGefunden stays untouched.
        /// </summary>
        static void GetLstbStorno(ISession session, IList<LStBStorno> values)
        {
            var stids = values.Select(x => x.StornoId).Distinct().ToList();

            var bescheinigungen = session.Query<LohnLStBNormal>().Where(x => stids.Contains(x.KmId)).ToList();

            foreach (var block in values)
            {
                var stornoRow = bescheinigungen.Where(x => x.KmId == block.StornoId).FirstOrDefault();
                if (stornoRow != null)
                {
                    // The original is taken from the certificate's KorrekturVon link only if its
                    // KmId equals the expected UrsprungId; otherwise a separate query by
                    // UrsprungId runs, one per entry.
                    var cancelRow = (stornoRow.KorrekturVon != null && stornoRow.KorrekturVon.KmId == block.UrsprungId) ? stornoRow.KorrekturVon : null;
                    block.UrsprungGefunden = (cancelRow != null);

                    if (!block.UrsprungGefunden)
                    {
                        cancelRow = session.Query<LohnLStBNormal>().Where(x => x.KmId == block.UrsprungId).FirstOrDefault();
                        block.UrsprungGefunden = (cancelRow != null);
                    }

                    block.StornoGefunden = true;

                    // Personal and company data come from the original when it is found, otherwise
                    // from the cancelling certificate itself; the file number and creation time of
                    // the original are set only when it was found.
                    if (block.UrsprungGefunden)
                    {
                        LoadCancelationData(cancelRow, block);

                        block.DateinummerUrsprung = cancelRow.LstbNummer;
                        block.ErstelltUrsprung = cancelRow.Geaendert;
                    }
                    else
                    {
                        LoadCancelationData(stornoRow, block);
                    }

                    block.DateinummerStorno = stornoRow.LstbNummer;
                    block.ErstelltStorno = stornoRow.Geaendert;
                    // The client number is printed only when the company asks for it and one
                    // exists; ClientNumber is an empty string when there is none.
                    block.IsClientNumber = stornoRow.Firma.IstMandantennummerDrucken && stornoRow.Firma.Mandantennummer.HasValue;
                    block.ClientNumber = (stornoRow.Firma.Mandantennummer.HasValue) ? stornoRow.Firma.Mandantennummer.Value.ToString() : String.Empty;
                }
            }
        }

        /// <summary>
        /// Copies address, tax office, employee and period data from a certificate row. FirmaName,
        /// Etin and IdNr keep the values already taken from the XML and are filled only when blank;
        /// all other fields are overwritten.
        /// </summary>
        static void LoadCancelationData(LohnLStBNormal source, LStBStorno target)
        {
            if (String.IsNullOrWhiteSpace(target.FirmaName))
                target.FirmaName = source.Firmenname;
            target.FirmaStr = source.FirmaStr;
            target.FirmaPLZ = source.FirmaPLZ;
            target.FirmaOrt = source.FirmaOrt;
            target.FinanzamtBufa = source.FinaNummer_AG;
            target.Finanzamt = source.Finanzamt_AG;

            if (String.IsNullOrWhiteSpace(target.Etin))
                target.Etin = source.Etin;
            if (String.IsNullOrWhiteSpace(target.IdNr))
                target.IdNr = source.IdNr;

            target.Geburtsdatum = source.Gebdat;
            target.Personalnummer = source.Personalnummer;

            target.Nachname = source.Nachname;
            target.Vorname = source.Vorname;
            target.Titel = source.Titel;
            target.Namevorsatz = source.NamenVorsatz;
            target.Namezusatz = source.NamenZusatz;

            target.Strasse = source.Strasse;
            target.PLZ = source.PLZ;
            target.Ort = source.Ort;
            target.Land = source.LandKennzeichen;

            target.Von = source.Feld1A;
            target.Bis = source.Feld1B;
        }

        /// <summary>
        /// Deletes all entries in one session and commits once at the end, so the deletes go out
        /// together in a single transaction.
        /// </summary>
        static void Delete(EveDataCommandDelete cmd)
        {
            var items = cmd.DataItems.Cast<EveMeldeDaten>().ToList();

            using (var dbAction = new DbAction())
            {
                foreach (var item in items)
                {
                    dbAction.Session.Delete(item);
                }

                dbAction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Sets CanDelete and, when a filter is active, the question and info text. Protocol
        /// filters never allow deletion. Otherwise an outbox filter may delete whenever the
        /// capability is on, and any other filter only when every item is LSB with status
        /// Erfolgreich; an empty item list also passes that second test.
        /// </summary>
        void QueryDeleteConfirmation(EveDataCommandQueryDeleteInformation cmd)
        {
            if (ActiveFilter != null && IsProtocol(ActiveFilter))
            {
                cmd.CanDelete = false;
                return;
            }

            if (ActiveFilter != null)
            {
                var menuButtonText = IsLsta(ActiveFilter) ? _MenuOutgoingLstaCaption : _MenuOutgoingLstbCaption;

                // An IsAllSelected value from the caller wins; otherwise the grid is asked without
                // counting an empty selection as all.
                var queryMessage = (cmd.IsAllSelected ?? IsAllSelected(false))
                               ? $"Sind Sie sicher, dass Sie alle {menuButtonText} aus dem Postausgang löschen wollen?"
                               : $"Sind Sie sicher, dass Sie die ausgewählten {menuButtonText} aus dem Postausgang löschen wollen?";

                var infoText = $"Löschen der {menuButtonText}";

                var flowDocument = new FlowDocument();
                flowDocument.Blocks.Add(new Paragraph(new Run(infoText)));

                cmd.QueryMessage = queryMessage;
                cmd.InfoText = flowDocument;
            }

            // Example: two LSB items in a sent filter, one Erfolgreich and one Gesendet, make
            // hasUnconfirmedLstb true, and with IsOutgoing false the result is false.
            var hasOtherMethods = cmd.DataItems.OfType<EveMeldeDaten>().Where(x => x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.LSB).Count() > 0;
            var hasUnconfirmedLstb = cmd.DataItems.OfType<EveMeldeDaten>().Where(x => x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSB && x.DatenSendung.VersandStatus != EveVersandStatus.Erfolgreich).Count() > 0;

            cmd.CanDelete = (Capabilities.CanDelete && cmd.IsOutgoing) || (!hasOtherMethods && !hasUnconfirmedLstb);
        }

        /// <summary>
        /// Validates the certificate, then hands the sending id to the send service.
        /// </summary>
        static void Send(EveDataCommandSend cmd)
        {
            var data = (EveMeldeDaten)cmd.DataItem;
            EveDataViewAll.ValidateElsterCert(data);
            App.Eve.EveSvSend(data.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Receiving is refused for protocol filters and for LSA filters; LSA filters still get the
        /// question and info text, but CanReceive is false. An empty selection counts as all here.
        /// </summary>
        void QueryReceiveConfirmation(EveDataCommandQueryReceiveInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanReceive = false;
            }
            else
            {
                var menuButtonText = IsLsta(ActiveFilter) ? _MenuOutgoingLstaCaption : _MenuOutgoingLstbCaption;

                var queryMessage = (IsAllSelected(true))
                                   ? $"Sind Sie sicher, dass Sie die Bestätigungen aller {menuButtonText} abholen wollen?"
                                   : $"Sind Sie sicher, dass Sie die Bestätigungen der ausgewählten {menuButtonText} abholen wollen?";

                var infoText = $"Empfang der Bestätigungen der {menuButtonText}";

                var flowDocument = new FlowDocument();
                flowDocument.Blocks.Add(new Paragraph(new Run(infoText)));

                cmd.QueryMessage = queryMessage;
                cmd.CanReceive = Capabilities.CanReceive && !IsLsta(ActiveFilter);
                cmd.InfoText = flowDocument;
            }
        }

        /// <summary>
        /// Works like the receive query, but any non-protocol filter may send if the capability
        /// allows it; an IsAllSelected value from the caller takes precedence over the grid state.
        /// </summary>
        void QuerySendConfirmation(EveDataCommandQuerySendInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanSend = false;
            }
            else
            {
                var menuButtonText = IsLsta(ActiveFilter) ? _MenuOutgoingLstaCaption : _MenuOutgoingLstbCaption;

                var queryMessage = (cmd.IsAllSelected ?? IsAllSelected(true))
                                   ? $"Sind Sie sicher, dass Sie alle {menuButtonText} aus dem Postausgang versenden wollen?"
                                   : $"Sind Sie sicher, dass Sie die ausgewählten {menuButtonText} aus dem Postausgang versenden wollen?";

                var infoText = $"Versand der {menuButtonText}";

                var flowDocument = new FlowDocument();
                flowDocument.Blocks.Add(new Paragraph(new Run(infoText)));

                cmd.QueryMessage = queryMessage;
                cmd.CanSend = Capabilities.CanSend;
                cmd.InfoText = flowDocument;
            }
        }

        /// <summary>
        /// Protocol loading has no caption mode: it returns at once, so the protocol buttons never
        /// show counts. In full mode it applies the range and text filters, then the method filter,
        /// and binds the result to the active grid.
        /// </summary>
        void LoadProtocol(EveDataViewGroupFilter dataViewFilter, Boolean updateCaptionOnly)
        {
            if (updateCaptionOnly)
                return;

            using (var dbAction = new DbAction())
            {
                IQueryable<EveMessageProtocol> query = dbAction.Session.Query<EveMessageProtocol>();
                query = ApplyViewFilters(query);

                query = dataViewFilter.FilterMessages(dataViewFilter, query, updateCaptionOnly);

                var items = query.ToList();
                // Binds to the grid of ActiveFilter, not of dataViewFilter; the two are the same
                // when the call comes through ActiveFilter.LoadData.
                ActiveGrid.DataContext = items;
            }
        }



        /// <summary>
        /// Works in two modes. Caption mode only counts rows and never touches a grid, which lets
        /// the constructor call it while ActiveFilter is null. Full mode binds the filtered list to
        /// the active grid. In both modes sent filters count only entries with status Gesendet, so
        /// the caption shows that number while the grid lists every sent entry.
        /// </summary>
        void LoadData(EveDataViewGroupFilter dataViewFilter, Boolean updateCaptionOnly)
        {
            using (var dbAction = new DbAction())
            {
                IQueryable<EveMeldeDaten> query = dbAction.Session.Query<EveMeldeDaten>();
                // The range and text filters come from the active filter's view control, so in
                // caption mode every button's count follows the active view's settings, or no
                // settings at all while no filter is active.
                query = ApplyViewFilters(query);

                int rows;
                if (updateCaptionOnly)
                {
                    if (!IsOutgoing(dataViewFilter))
                        query = query.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet);

                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
                    rows = query.ToList().Count;
                }
                else
                {
                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);

                    var items = query.ToList();
                    ActiveGrid.DataContext = items;
                    rows = items.Count;

                    if (!IsOutgoing(dataViewFilter))
                        rows = items.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count();
                }

                // The base caption is chosen by IsLsta, so LSA filters get 'Lohnsteueranmeldungen'
                // and all others 'Lohnsteuerbescheinigungen'.
                UpdateButtonDescriptions(rows, dataViewFilter.MenuButton, IsLsta(dataViewFilter) ? _MenuOutgoingLstaCaption : _MenuOutgoingLstbCaption);
            }
        }

        /// <summary>
        /// Applies the same range and text filters as the EveMeldeDaten overload, here to the
        /// protocol's Timestamp and its file, destination and id fields. It expects the range combo
        /// box to have a selected ComboBoxItem whose Tag is a string.
        /// </summary>
        IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
        {
            if (ActiveFilter == null)
                return query;

            var currentTime = DateTime.Now;

            // Looked up by name on each call; a view without cmbRange or txtFilter just skips that
            // filter.
            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbRange != null)
            {
                var value = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;
                if (value == "today")
                {
                    var startDate = currentTime.Date;
                    query = query.Where(x => x.Timestamp >= startDate);
                }
                else if (value == "last1")
                {
                    // One calendar month back from today's midnight; AddMonths clamps to the last
                    // day of a shorter month, and 'last3' works the same way with three months.
                    var startDate = currentTime.Date.AddMonths(-1);
                    query = query.Where(x => x.Timestamp >= startDate);
                }
                else if (value == "last3")
                {
                    var startDate = currentTime.Date.AddMonths(-3);
                    query = query.Where(x => x.Timestamp >= startDate);
                }
                else if (value == "all")
                {
                    // No modifications needed
                }
            }

            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null && !String.IsNullOrEmpty(txtFilter.Text))
            {
                // The lambda reads txtFilter.Text when NHibernate translates the query, and each
                // Contains becomes a substring match in the database query.
                query = query.Where(x => x.FileNumber.Contains(txtFilter.Text)
                                      || x.FileName.Contains(txtFilter.Text)
                                      || x.DestinationName.Contains(txtFilter.Text)
                                      || x.DestinationEmail.Contains(txtFilter.Text)
                                      || x.DestinationId.Contains(txtFilter.Text));
            }

            return query;
        }

        /// <summary>
        /// Filters EveMeldeDaten by ErstellDatum for the selected range and by file number, file
        /// name or recipient for the text; 'all' or any unknown tag leaves the range open.
        /// </summary>
        IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
        {
            if (ActiveFilter == null)
                return query;

            var currentTime = DateTime.Now;

            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (cmbRange != null)
            {
                var value = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;
                if (value == "today")
                {
                    var startDate = currentTime.Date;
                    query = query.Where(x => x.ErstellDatum >= startDate);
                }
                else if (value == "last1")
                {
                    var startDate = currentTime.Date.AddMonths(-1);
                    query = query.Where(x => x.ErstellDatum >= startDate);
                }
                else if (value == "last3")
                {
                    var startDate = currentTime.Date.AddMonths(-3);
                    query = query.Where(x => x.ErstellDatum >= startDate);
                }
                else if (value == "all")
                {
                    // No modifications needed
                }
            }

            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null && !String.IsNullOrEmpty(txtFilter.Text))
            {
                query = query.Where(x => x.DateiNummer.Contains(txtFilter.Text) || x.DateiName.Contains(txtFilter.Text) || (x.EmpfaengerName.Contains(txtFilter.Text) || x.EmpfaengerBN.Contains(txtFilter.Text)));
            }

            return query;
        }

        /// <summary>
        /// Appends the count in parentheses, so 3 rows give 'Lohnsteuerbescheinigungen (3)', while
        /// 0 leaves the bare caption.
        /// </summary>
        static void UpdateButtonDescriptions(Int32 count, RadioButtonTool menuButton, String menuButtonText)
        {
            menuButton.Caption = (count == 0) ? menuButtonText : String.Format("{0} ({1})", menuButtonText, count);
        }

        /// <summary>
        /// Returns the EveMeldeDaten the user means: every row of the grid when IsAllSelected
        /// holds; otherwise the items behind selected cells when no record is selected and an empty
        /// selection is allowed; otherwise the selected records. Protocol filters and a missing
        /// grid give an empty list.
        /// </summary>
        public IEnumerable<Object> GetSelectedItems(Boolean allowNoneSelectedAsAllSelected)
        {
            var result = new List<EveMeldeDaten>();

            if (ActiveGrid == null)
                return result;

            if (IsProtocol(ActiveFilter))
                return result;

            if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                result.AddRange(ActiveGrid.DataSource.OfType<EveMeldeDaten>());
            }
            else if (ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
            {
                // Reached when cells rather than records are selected; several cells of one row
                // map to the same item, hence Distinct.
                result.AddRange(ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record).OfType<DataRecord>().Select(x => x.DataItem).OfType<EveMeldeDaten>().Distinct());
            }
            else
            {
                // Cast rather than OfType, so a selected record of another item type throws here.
                result.AddRange(ActiveGrid.SelectedItems.Records.OfType<DataRecord>().Select(x => x.DataItem).Cast<EveMeldeDaten>());
            }

            return result;
        }

        public RibbonTabItem GetRibbonTab()
        {
            return _RibbonTab;
        }

        #endregion Public Methods

        #region Public Properties

        public IEnumerable<EveDataViewGroupFilter> GroupFilters => _GroupFilters;

        /// <summary>
        /// Plain get and set: setting it does not reload data, and every loader, selection helper
        /// and command query reads it.
        /// </summary>
        public EveDataViewGroupFilter ActiveFilter
        {
            get { return _activeFilter; }
            set { _activeFilter = value; }
        }

        /// <summary>
        /// The grid named xdgData inside the active filter's view control, looked up on each
        /// access; null while no filter is active.
        /// </summary>
        XamDataGrid ActiveGrid
        {
            get
            {
                if (ActiveFilter == null)
                    return null;

                return ((XamDataGrid)ActiveFilter.ViewControl.FindName("xdgData"));
            }
        }
        /// <summary>
        /// Looks names up through the ribbon kept from CreateRibbonTab.
        /// </summary>
        public Object FindRibbonControl(String name)
        {
            return _Ribbon.FindName(name);
        }

        /// <summary>
        /// Header values shared by all print objects: the file number and the send date of the
        /// newest transfer.
        /// </summary>
        class GenericElsterInfo
        {
            #region Public Properties

            public DateTime? Sendedatum { get; set; }

            public String Dateinummer { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// One report row for the older LSA model: a data block and its payload for one version
        /// type T.
        /// </summary>
        class PrintXmlRecordLStA<T>
            where T : IAnmeldungssteuern
        {
            #region Public Properties

            public Quanedex.Elster.Anmeldung.NutzdatenblockCType Block { get; set; }

            public T Item { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Top-level LSA print object. The print methods fill these properties by name through
        /// reflection, so renaming one breaks printing at runtime.
        /// </summary>
        class PrintXmlLStA<T>
            where T : IAnmeldungssteuern
        {
            #region Public Properties

            public GenericElsterInfo Info { get; set; }

            public Quanedex.Elster.Anmeldung.Elster Document { get; set; }

            public List<PrintXmlRecordLStA<T>> Records { get; set; }

            public Boolean IsPreview { get; set; }

            public DateTime? SendDate { get; set; }

            public String TransferTicket { get; set; }

            public AbsenderOnlineversand DatenLieferant { get; set; }

            public EveSettings AppSettings { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// v11 counterparts that take the block and payload types as type arguments, since the
        /// schema version is known only from the file.
        /// </summary>
        class PrintEricXmlRecordLStA<TNutzdatenBlock, TNutzdaten>
        {
            #region Public Properties

            public TNutzdatenBlock Block { get; set; }

            public TNutzdaten Item { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Holds the whole v11 document plus one record per data block.
        /// </summary>
        class PrintEricXmlLStA<TElster, TNutzdatenBlock, TNutzdaten>
        {
            #region Public Properties

            public GenericElsterInfo Info { get; set; }

            public TElster Document { get; set; }

            public List<PrintEricXmlRecordLStA<TNutzdatenBlock, TNutzdaten>> Records { get; set; }

            public Boolean IsPreview { get; set; }

            public DateTime? SendDate { get; set; }

            public String TransferTicket { get; set; }

            public AbsenderOnlineversand DatenLieferant { get; set; }

            public EveSettings AppSettings { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Row and document holders for the older LSB model, constrained to
        /// ILohnsteuerBescheinigung payloads.
        /// </summary>
        class PrintXmlRecordLStB<T>
            where T : Quanedex.Elster.Lohn.ILohnsteuerBescheinigung
        {
            #region Public Properties

            public Quanedex.Elster.Lohn.NutzdatenblockCType Block { get; set; }

            public T Item { get; set; }

            #endregion Public Properties
        }

        class PrintXmlLStB<T>
            where T : Quanedex.Elster.Lohn.ILohnsteuerBescheinigung
        {
            #region Public Properties

            public GenericElsterInfo Info { get; set; }

            public Quanedex.Elster.Lohn.Elster Document { get; set; }

            public List<PrintXmlRecordLStB<T>> Records { get; set; }

            public Boolean IsPreview { get; set; }

            public DateTime? SendDate { get; set; }

            public String TransferTicket { get; set; }

            public AbsenderOnlineversand DatenLieferant { get; set; }

            public EveSettings AppSettings { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// v11 LSB row; T is the concrete payload type of one namespace run.
        /// </summary>
        class PrintEricXmlRecordLStB<T>
        {
            #region Public Properties

            public Quanedex.Elster.Eric.Models.Lohn.NutzdatenblockCType Block { get; set; }

            public T Item { get; set; }

            #endregion Public Properties
        }

        class PrintEricXmlLStB<T>
        {
            #region Public Properties

            public GenericElsterInfo Info { get; set; }

            public Quanedex.Elster.Eric.Models.Lohn.Elster Document { get; set; }

            public List<PrintEricXmlRecordLStB<T>> Records { get; set; }

            public Boolean IsPreview { get; set; }

            public DateTime? SendDate { get; set; }

            public String TransferTicket { get; set; }

            public AbsenderOnlineversand DatenLieferant { get; set; }

            public EveSettings AppSettings { get; set; }

            #endregion Public Properties
        }

        /// <summary>
        /// Filled once by GetTransferData and passed to every print path; IsPreview starts as true
        /// and is then overwritten from the sending status.
        /// </summary>
        class PrintElsterEricFileProperties
        {
            #region Private Fields

            private Boolean _isPreview;

            #endregion Private Fields

            #region Public Constructors

            public PrintElsterEricFileProperties()
            {
                _isPreview = true;
            }

            #endregion Public Constructors

            #region Public Properties

            public GenericElsterInfo GenericElsterInfo { get; set; }

            public String TransferTicket { get; set; }

            public Byte[] FileData { get; set; }

            public DateTime? SendDate { get; set; }

            public AbsenderOnlineversand DatenLieferant { get; set; }

            public Boolean IsPreview
            {
                get { return _isPreview; }
                set { _isPreview = value; }
            }

            #endregion Public Properties
        }

        /// <summary>
        /// Claims only the LSA and LSB procedures.
        /// </summary>
        public Boolean CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, Boolean deepSearch)
        {
            return verfahren == EveMeldeDatenVerfahrensKuerzel.LSA ||
                   verfahren == EveMeldeDatenVerfahrensKuerzel.LSB;
        }

        /// <summary>
        /// Protocol filters in the show-all group are ignored in the first tab; every other filter
        /// is grouped normally.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(Boolean inFirstTab, EveDataViewGroupFilter filter)
        {
            if (filter.ViewControl is ProtocolsElsterFromDb)
            {
                if (inFirstTab && filter.GroupId == "grpShowAll")
                    return EveDataViewOutlookGroupBehaviour.Ignore;
            }

            return EveDataViewOutlookGroupBehaviour.Normal;
        }
        public EveDataViewCapabilities Capabilities => _capabilities;

        #endregion Public Properties
    }
}
