/*
 * Lists stored reports and message protocols for the procedure codes DUA, BNA, BEA and UV in
 * outgoing, sent and protocol views, each opened by a ribbon radio button. The constructor
 * detaches a ribbon tab and builds group filters that pair each button with a shared view control
 * and a query predicate. It then writes record counts into the button captions and subscribes to
 * the controls' events. Checking a button sets ActiveFilter; that filter's LoadData delegate
 * queries NHibernate, applies the view filters and the predicate, binds the grid and refreshes the
 * caption. Execute routes commands to confirmation, send, status, delete, print and detail
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Quanedex.Common.DbUtil;
using Quanedex.Entities;
using QUANEDEX.Olump.Communication.DeuvMessagesControls;
using QUANEDEX.Olump.Data.Classes.SV;
using QUANEDEX.Olump.DataCommand;
using QUANEDEX.Olump.DataViews;
using QUANEDEX.Olump.Properties;
using Eve;
using Eve.MeldeDaten.Archivdruck;
using Eve.Uebertragung.ExtraSvMeldung;
using FastReport;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Ribbon;
using NHibernate;
using NHibernate.Linq;
using SelectedItemCollection = Infragistics.Windows.DataPresenter.SelectedItemCollection;
using DeuvMessagesControls = QUANEDEX.Olump.Communication.DeuvMessagesControls;
using V201601 = QUANEDEX.Olump.Data.Classes.SV.V201601;
using V201701 = QUANEDEX.Olump.Data.Classes.SV.V201701;
using V201801 = QUANEDEX.Olump.Data.Classes.SV.V201801;
using V201907 = QUANEDEX.Olump.Data.Classes.SV.V201907;

namespace QUANEDEX.Olump.DataViews
{
    /// <summary>
    /// Implements IEveDataView for these four procedures. All state lives in instance fields: the
    /// detached ribbon tab, one view control per list, the two filter lists and the active filter.
    /// Every reload, selection query and confirmation reads that active filter.
    /// </summary>
    public class EveDataViewSv : IEveDataView
    {
        /// <summary>
        /// Fixed capability flags. The confirmation handlers combine each flag with their own
        /// checks, so a false flag here blocks the matching action whatever the selection or
        /// status.
        /// </summary>
        EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities { CanSend = true, CanReceive = true, CanDelete = true };
        /// <summary>
        /// Stays null until a ribbon button is checked. ApplyViewFilters, ActiveGrid and IsProtocol
        /// accept null. The range and text handlers, IsOutgoing and the Is* caption tests
        /// dereference it.
        /// </summary>
        EveDataViewGroupFilter _ActiveFilter = null;
        /// <summary>
        /// Assigned in CreateGroupFilters() before any button is built. These strings are the
        /// initial button captions and also the prefixes the Is* tests match. Each protocol caption
        /// equals its outgoing counterpart, so IsDeuv and the others also recognise protocol
        /// buttons.
        /// </summary>
        string _MenuOutgoingDeuvCaption;
        string _MenuOutgoingBnaCaption;
        string _MenuOutgoingBeaCaption;
        string _MenuOutgoingUvlCaption;
        string _MenuProtocolsDuevCaption;
        string _MenuProtocolsBnaCaption;
        string _MenuProtocolsBeaCaption;
        string _MenuProtocolsUvlCaption;
        
        /// <summary>
        /// Each outgoing control is shared by the grpOutgoing filter and the grpShowAll filter of
        /// the same procedure. One event subscription in AttachToViewControlEvents therefore covers
        /// both, and what a reload shows depends only on ActiveFilter.
        /// </summary>
        DeuvMessagesControls.OutgoingDeuv _OutgoingDeuv = new OutgoingDeuv();
        DeuvMessagesControls.OutgoingDeuv _OutgoingBna = new OutgoingDeuv();
        DeuvMessagesControls.OutgoingDeuv _OutgoingBea = new DeuvMessagesControls.OutgoingDeuv();
        DeuvMessagesControls.OutgoingDeuv _OutgoingUvl = new DeuvMessagesControls.OutgoingDeuv();

        /// <summary>
        /// Sent-list controls are shared between two filters each in the same way. Their cmbRange
        /// and txtFilter children feed ApplyViewFilters.
        /// </summary>
        DeuvMessagesControls.SentDeuv _SentDeuv = new DeuvMessagesControls.SentDeuv();
        DeuvMessagesControls.SentDeuv _SentBna = new DeuvMessagesControls.SentDeuv();
        DeuvMessagesControls.SentDeuv _SentBea = new DeuvMessagesControls.SentDeuv();
        DeuvMessagesControls.SentDeuv _SentUvl = new DeuvMessagesControls.SentDeuv();

        /// <summary>
        /// One protocol control backs all eight protocol filters: three per CreateGroupFilters call
        /// and one per CreateGroupFiltersUv call, each call made twice. Only the FilterMessages
        /// predicate tells these filters apart.
        /// </summary>
        DeuvMessagesControls.ProtocolsHealthInsuranceFromDb _ProtocolsHealthInsurance = new DeuvMessagesControls.ProtocolsHealthInsuranceFromDb();

        /// <summary>
        /// Kept after the tab is detached, so that FindRibbonControl can still look up named ribbon
        /// elements through it.
        /// </summary>
        XamRibbon _Ribbon;
        /// <summary>
        /// The tab handed out by GetRibbonTab. It no longer belongs to _Ribbon's tab collection.
        /// </summary>
        RibbonTabItem _RibbonTab;

        /// <summary>
        /// Holds the filters for EveMeldeDaten lists, sixteen after construction; the next list
        /// holds the eight protocol filters. Wherever all filters are needed the two lists are
        /// combined with Union, data filters first.
        /// </summary>
        List<EveDataViewGroupFilter> _GroupFiltersData = new List<EveDataViewGroupFilter>();
        List<EveDataViewGroupFilter> _GroupFiltersProtocol = new List<EveDataViewGroupFilter>();

        /// <summary>
        /// CreateRibbonTab runs first, then CreateGroupFilters. Its caption-only loads run while
        /// ActiveFilter is still null, so the initial counts ignore range and text filtering. Event
        /// handlers are attached last.
        /// </summary>
        public EveDataViewSv()
        {
            CreateRibbonTab();
            CreateGroupFilters();
            AttachToViewControlEvents();
        }

        /// <summary>
        /// Matches by prefix rather than equality because UpdateButtonDescriptions appends a count,
        /// e.g. "DEÜV-Meldungen (12)", which still starts with the stored caption. None of the four
        /// captions is a prefix of another, so at most one caption prefix matches.
        /// </summary>
        bool IsDeuv(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Caption.StartsWith(_MenuOutgoingDeuvCaption);
        }
        bool IsBna(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Caption.StartsWith(_MenuOutgoingBnaCaption);
        }
        bool IsUvl(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Caption.StartsWith(_MenuOutgoingUvlCaption);
        }
        /// <summary>
        /// A null filter returns false. &amp;&amp; binds tighter than ||, so the test reads:
        /// GroupId is grpProtocol, or GroupId is grpShowAll with sub-group "Protokolle".
        /// </summary>
        bool IsProtocol(EveDataViewGroupFilter groupFilter)
        {
            if (groupFilter == null)
                return false;

            return groupFilter.GroupId == "grpProtocol" ||
                   groupFilter.GroupId == "grpShowAll" && groupFilter.SubGroupName == "Protokolle";
        }
        /// <summary>
        /// Same shape as IsProtocol, for grpOutgoing or the "Postausgang" sub-group. It has no null
        /// check, so callers must pass a non-null filter.
        /// </summary>
        bool IsOutgoing(EveDataViewGroupFilter filter)
        {
            return filter.GroupId == "grpOutgoing" ||
                   filter.GroupId == "grpShowAll" && filter.SubGroupName == "Postausgang";
        }
        /// <summary>
        /// Combo box and grid lookups are cast and dereferenced directly, so every sent and
        /// protocol control must contain cmbRange and every outgoing control must contain xdgData.
        /// Each event has one handler shared by all controls, and that handler acts on ActiveFilter
        /// rather than on the sender.
        /// </summary>
        void AttachToViewControlEvents()
        {
            ((ComboBox) _SentDeuv.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_SentBna.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_SentBea.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_SentUvl.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_ProtocolsHealthInsurance.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;

            ((XamDataGrid)_OutgoingDeuv.FindName("xdgData")).RecordsDeleting += xdgData_RecordsDeleting;
            ((XamDataGrid)_OutgoingBna.FindName("xdgData")).RecordsDeleting += xdgData_RecordsDeleting;
            ((XamDataGrid)_OutgoingBea.FindName("xdgData")).RecordsDeleting += xdgData_RecordsDeleting;
            ((XamDataGrid)_OutgoingUvl.FindName("xdgData")).RecordsDeleting += xdgData_RecordsDeleting;

            // Text boxes are optional. A missing txtFilter leaves that list without text
            // filtering, since ApplyViewFilters also null-checks it.
            var sentFilterDeuv = (TextBox) _SentDeuv.FindName("txtFilter");
            if (sentFilterDeuv != null)
                sentFilterDeuv.TextChanged += txtFilter_TextChanged;
            var sentFilterBna = (TextBox)_SentBna.FindName("txtFilter");
            if (sentFilterBna != null)
                sentFilterBna.TextChanged += txtFilter_TextChanged;
            var sentFilterBea = (TextBox)_SentBea.FindName("txtFilter");
            if (sentFilterBea != null)
                sentFilterBea.TextChanged += txtFilter_TextChanged;
            var sentFilterUvl = (TextBox)_SentUvl.FindName("txtFilter");
            if (sentFilterUvl != null)
                sentFilterUvl.TextChanged += txtFilter_TextChanged;
            var protocolFilter = (TextBox) _ProtocolsHealthInsurance.FindName("txtFilter");
            if (protocolFilter != null)
                protocolFilter.TextChanged += txtFilter_TextChanged;
        }

        /// <summary>
        /// Replaces the grid's own delete prompt with a confirmation built by
        /// QueryDeleteConfirmation. The command's item list comes from GetSelectedItems(true). The
        /// rows actually deleted are e.Records, the records the grid is about to remove.
        /// </summary>
        void xdgData_RecordsDeleting(object sender, Infragistics.Windows.DataPresenter.Events.RecordsDeletingEventArgs e)
        {
            var queryCmd = new EveDataCommandQueryDeleteInformation
            {
                DataItems = GetSelectedItems(true).ToList(),
                IsOutgoing = IsOutgoing(ActiveFilter)
            };
            // Goes through Execute to QueryDeleteConfirmation, which fills CanDelete and, unless a
            // protocol filter is active, QueryMessage.
            Execute(queryCmd);

            if (queryCmd.CanDelete)
            {
                // The dialog is owned by the window that contains the grid raising the event.
                if (MessageBox.Show(Window.GetWindow((DependencyObject)sender),
                        queryCmd.QueryMessage, Resources.AppTitle,
                        MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Each grid record is mapped to its data item. The Cast throws if any item is
                    // not an EveMeldeDaten.
                    var meldeDatenList = e.Records.Cast<DataRecord>().Select(x => x.DataItem).Cast<EveMeldeDaten>().ToList();
                    Delete(new EveDataCommandDelete { DataItems = meldeDatenList });
                    // Reloads the active list so that the grid and the button count reflect the
                    // deletion. It reads the backing field, which holds the same value as
                    // ActiveFilter.
                    _ActiveFilter.LoadData(_ActiveFilter, false);
                }
                else
                {
                    // Declining cancels the event, so the records stay in the grid.
                    e.Cancel = true;
                }
            }
            else
            {
                // Not deletable (protocol view, a list that is not outgoing, or capability off),
                // so the grid keeps the records.
                e.Cancel = true;
            }

            // The decision is already made above, so the grid's built-in prompt is turned off in
            // every case and the event is marked handled.
            e.DisplayPromptMessage = false;
            e.Handled = true;
        }

        /// <summary>
        /// Reloads the active filter rather than one derived from the sender. A null ActiveFilter
        /// throws here.
        /// </summary>
        void cmbRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Every text change triggers a full database reload of the active list through
        /// ApplyViewFilters.
        /// </summary>
        void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Linear search over both filter lists, matching the menu button by reference.
        /// </summary>
        EveDataViewGroupFilter GetFilterForSender(object sender)
        {
            foreach (var filter in _GroupFiltersData.Union(_GroupFiltersProtocol))
            {
                if (filter.MenuButton == sender)
                    return filter;
            }

            // Reached only for a sender that is not one of the buttons built in CreateGroupFilters
            // or CreateGroupFiltersUv.
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Only switches ActiveFilter; this handler itself loads no data.
        /// </summary>
        void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }

        /// <summary>
        /// Builds six data filters, an outgoing and a sent one each for DUA, BNA and BEA, plus
        /// three protocol filters under the given group and sub-group names. The two buttons of a
        /// procedure share a caption but are separate objects, which lets GetFilterForSender tell
        /// the outgoing filter from the sent one.
        /// </summary>
        void CreateGroupFilters(
            string groupIdOutgoing, string subGroupNameOutgoing, string groupIdSent, string subGroupNameSent, string groupIdProtocols,
            string subGroupNameProtocols)
        {
            //Outgoing
            var menuEditDeuv = new RadioButtonTool { Caption = _MenuOutgoingDeuvCaption };
            // Every button routes Checked to _Menu_Checked, which finds the filter by button
            // identity.
            menuEditDeuv.Checked += _Menu_Checked;
            var menuResendDeuv = new RadioButtonTool { Caption = _MenuOutgoingDeuvCaption };
            menuResendDeuv.Checked += _Menu_Checked;

            var menuEditBna = new RadioButtonTool { Caption = _MenuOutgoingBnaCaption };
            menuEditBna.Checked += _Menu_Checked;
            var menuResendBna = new RadioButtonTool { Caption = _MenuOutgoingBnaCaption };
            menuResendBna.Checked += _Menu_Checked;

            var menuEditBea = new RadioButtonTool { Caption = _MenuOutgoingBeaCaption };
            menuEditBea.Checked += _Menu_Checked;
            var menuResendBea = new RadioButtonTool { Caption = _MenuOutgoingBeaCaption };
            menuResendBea.Checked += _Menu_Checked;

            //Protocols
            var menuProtocolDuev = new RadioButtonTool { Caption = _MenuProtocolsDuevCaption };
            menuProtocolDuev.Checked += _Menu_Checked;
            var menuProtocolBna = new RadioButtonTool { Caption = _MenuProtocolsBnaCaption };
            menuProtocolBna.Checked += _Menu_Checked;
            var menuProtocolBea = new RadioButtonTool { Caption = _MenuProtocolsBeaCaption };
            menuProtocolBea.Checked += _Menu_Checked;

            //Create filters
            _GroupFiltersData.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuEditDeuv,
                ViewControl = _OutgoingDeuv,
                FilterData = LoadDataOutgoingDeuv,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            // The sent filter of a pair reuses the outgoing caption but has its own button, the
            // sent view control and the sent predicate.
            _GroupFiltersData.Add( new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuResendDeuv,
                ViewControl = _SentDeuv,
                FilterData = LoadDataSentDeuv,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersData.Add( new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuEditBna,
                ViewControl = _OutgoingBna,
                FilterData = LoadDataOutgoingBna,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersData.Add( new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuResendBna,
                ViewControl = _SentBna,
                FilterData = LoadDataSentBna,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersData.Add( new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuEditBea,
                ViewControl = _OutgoingBea,
                FilterData = LoadDataOutgoingBea,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersData.Add( new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuResendBea,
                ViewControl = _SentBea,
                FilterData = LoadDataSentBea,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });

            // Protocol filters set FilterMessages instead of FilterData and load through
            // LoadProtocol. All of them target the single shared protocol control.
            _GroupFiltersProtocol.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolDuev,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = LoadDataProtocolsHealthInsuranceDuev,
                LoadData = (dataViewFilter, updateCaption) => { LoadProtocol(dataViewFilter, updateCaption); }
            });
            _GroupFiltersProtocol.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolBna,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = LoadDataProtocolsHealthInsuranceBna,
                LoadData = (dataViewFilter, updateCaption) => { LoadProtocol(dataViewFilter, updateCaption); }
            });
            _GroupFiltersProtocol.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolBea,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = LoadDataProtocolsHealthInsuranceBea,
                LoadData = (dataViewFilter, updateCaption) => { LoadProtocol(dataViewFilter, updateCaption); }
            });
        }
        
        /// <summary>
        /// UV counterpart of the overload above. It adds one outgoing, one sent and one protocol
        /// filter to the same lists.
        /// </summary>
        void CreateGroupFiltersUv(
            string groupIdOutgoing, string subGroupNameOutgoing, string groupIdSent, string subGroupNameSent, string groupIdProtocols,
            string subGroupNameProtocols)
        {
            //Outgoing
            var menuEditUvl = new RadioButtonTool { Caption = _MenuOutgoingUvlCaption };
            menuEditUvl.Checked += _Menu_Checked;
            var menuResendUvl = new RadioButtonTool { Caption = _MenuOutgoingUvlCaption };
            menuResendUvl.Checked += _Menu_Checked;

            //Protocols
            var menuProtocolUvl = new RadioButtonTool { Caption = _MenuProtocolsUvlCaption };
            menuProtocolUvl.Checked += _Menu_Checked;

            //Create filters
           
            _GroupFiltersData.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = menuEditUvl,
                ViewControl = _OutgoingUvl,
                FilterData = LoadDataOutgoingUvl,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersData.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = menuResendUvl,
                ViewControl = _SentUvl,
                FilterData = LoadDataSentUvl,
                LoadData = (dataViewFilter, updateCaption) => { LoadData(dataViewFilter, updateCaption); }
            });
            _GroupFiltersProtocol.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuProtocolUvl,
                ViewControl = _ProtocolsHealthInsurance,
                FilterMessages = LoadDataProtocolsHealthInsuranceUvl,
                LoadData = (dataViewFilter, updateCaption) => { LoadProtocol(dataViewFilter, updateCaption); }
            });
        }

        /// <summary>
        /// Captions are assigned first because the button builders read them. Each builder runs
        /// twice: once with the "Krankenkassen" or "Berufsgenossenschaften" sub-groups and once for
        /// grpShowAll. Every procedure thus appears in two places with independent buttons but the
        /// same view controls.
        /// </summary>
        void CreateGroupFilters()
        {
            //DEUV names
            _MenuOutgoingDeuvCaption = "DEÜV-Meldungen";
            _MenuOutgoingBnaCaption = "Beitragsnachweise";
            _MenuOutgoingBeaCaption = "Beitragserhebungen (DASBV)";
            _MenuOutgoingUvlCaption = "UV-Lohnnachweis";
            _MenuProtocolsDuevCaption = "DEÜV-Meldungen";
            _MenuProtocolsBnaCaption = "Beitragsnachweise";
            _MenuProtocolsBeaCaption = "Beitragserhebungen (DASBV)";
            _MenuProtocolsUvlCaption = "UV-Lohnnachweis";

            //Health insurance
            CreateGroupFilters("grpOutgoing", "Krankenkassen", "grpSent", "Krankenkassen", "grpProtocol", "Krankenkassen");
            CreateGroupFiltersUv("grpOutgoing", "Berufsgenossenschaften", "grpSent", "Berufsgenossenschaften", "grpProtocol", "Berufsgenossenschaften");
            // The grpShowAll copies use the sub-group names that IsOutgoing and IsProtocol test
            // for ("Postausgang", "Protokolle"). Neither test matches the "Gesendete Daten"
            // sub-group, so those filters count as sent lists.
            CreateGroupFilters("grpShowAll", "Postausgang", "grpShowAll", "Gesendete Daten", "grpShowAll", "Protokolle");
            CreateGroupFiltersUv("grpShowAll", "Postausgang", "grpShowAll", "Gesendete Daten", "grpShowAll", "Protokolle");

            // Caption-only pass. LoadData counts rows for each data filter and writes the count
            // into its button. LoadProtocol returns at once, so protocol buttons keep their plain
            // caption.
            foreach(var filter in _GroupFiltersData.Union(_GroupFiltersProtocol))
            {
                filter.LoadData(filter, true);
            }
        }

        /// <summary>
        /// Outgoing lists hold the procedure's reports whose sending is Bereitgestellt or
        /// Fehlerhaft. None of these predicates uses the rowCount argument.
        /// </summary>
        IQueryable<EveMeldeDaten> LoadDataOutgoingDeuv(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.DUA) &&
                (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        IQueryable<EveMeldeDaten> LoadDataOutgoingBna(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BNA) &&
                (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        IQueryable<EveMeldeDaten> LoadDataOutgoingBea(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BEA) &&
                (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        IQueryable<EveMeldeDaten> LoadDataOutgoingUvl(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.UV) &&
                (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft));
        }

        /// <summary>
        /// Sent lists take every other status except Undefiniert, so a sending in Undefiniert
        /// appears in neither the outgoing nor the sent list. LoadData narrows the count shown for
        /// non-outgoing filters further to Gesendet.
        /// </summary>
        IQueryable<EveMeldeDaten> LoadDataSentDeuv(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.DUA) &&
                (x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert));
        }

        IQueryable<EveMeldeDaten> LoadDataSentBna(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BNA) &&
                (x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert));
        }

        IQueryable<EveMeldeDaten> LoadDataSentBea(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BEA) &&
                (x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert));
        }

        IQueryable<EveMeldeDaten> LoadDataSentUvl(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return query.Where(x =>
                (x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.UV) &&
                (x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert));
        }

        /// <summary>
        /// Protocol predicates match only the procedure code in Method. LoadProtocol applies the
        /// range and text filters before them.
        /// </summary>
        IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceDuev(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => (x.Method == EveMeldeDatenVerfahrensKuerzel.DUA));
        }

        IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceBna(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => (x.Method == EveMeldeDatenVerfahrensKuerzel.BNA));
        }

        IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceBea(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => (x.Method == EveMeldeDatenVerfahrensKuerzel.BEA));
        }

        IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceUvl(EveDataViewGroupFilter dataViewFilter, IQueryable<EveMessageProtocol> query, bool rowCount)
        {
            return query.Where(x => (x.Method == EveMeldeDatenVerfahrensKuerzel.UV));
        }

        /// <summary>
        /// Creates an SvRibbon host only to take its first tab. A WPF element can have just one
        /// logical parent, so the tab is removed from the host before it can be placed in another
        /// ribbon.
        /// </summary>
        void CreateRibbonTab()
        {
            var hostControl = new DeuvMessagesControls.SvRibbon();
            _Ribbon = hostControl.xamRibbon;
            // Tabs[0] is used unchecked, so SvRibbon must define at least one tab.
            _RibbonTab = _Ribbon.Tabs[0];
            hostControl.xamRibbon.Tabs.Remove(_RibbonTab);
        }

        /// <summary>
        /// True when nothing is selected and the caller accepts that as all, or when the selected
        /// record count equals the number of EveMeldeDaten in the DataSource. Example: 4 items with
        /// 4 records selected gives true, with 3 selected false. With an empty DataSource, 0 equals
        /// 0, so the second clause is true without any selection.
        /// </summary>
        bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null)
                return false;
            return ((ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0) && allowNoneSelectedAsAllSelected) ||
                   ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count();
        }

        /// <summary>
        /// Dispatches on the command's exact runtime type. A subclass of one of these command types
        /// does not match and, like any unknown type, ends in NotImplementedException.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            // Plain reload of the active list; ActiveFilter must be set.
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                ActiveFilter.LoadData(ActiveFilter, false);
            }
            else if (command.GetType() == typeof(EveDataCommandQuerySendInformation))
            {
                var cmd = (EveDataCommandQuerySendInformation)command;
                QuerySendConfirmation(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryReceiveInformation))
            {
                var cmd = (EveDataCommandQueryReceiveInformation)command;
                QueryReceiveConfirmation(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandSend))
            {
                var cmd = (EveDataCommandSend)command;
                Send(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandReceive))
            {
                var cmd = (EveDataCommandReceive)command;
                Receive(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                var cmd = (EveDataCommandQueryDeleteInformation)command;
                QueryDeleteConfirmation(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandDelete))
            {
                var cmd = (EveDataCommandDelete)command;
                Delete(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandPrint))
            {
                var cmd = (EveDataCommandPrint)command;
                Print(cmd);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryTransferDetails))
            {
                var cmd = (EveDataCommandQueryTransferDetails)command;
                QueryTransferDetails(cmd);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Appends the detail text returned for the item's sending to cmd.InfoText and keeps the
        /// blocks already there. The caller must therefore supply a FlowDocument in InfoText.
        /// </summary>
        void QueryTransferDetails(EveDataCommandQueryTransferDetails cmd)
        {
            var meldeDaten = (EveMeldeDaten) cmd.DataItem;
            var svDetails = App.Eve.EveGetSvDetails(meldeDaten.DatenSendung.EveDatenSendungId);

            cmd.InfoText.Blocks.Add(new Paragraph(new Run(svDetails.Document)));

            return;
        }

        /// <summary>
        /// Acts only on items whose sending has status Gesendet; any other status returns without
        /// effect or error. The certificate check runs first, then the sending id goes to
        /// App.Eve.EveSvSend, the same call Send makes.
        /// </summary>
        void Receive(EveDataCommandReceive cmd)
        {
            var meldeDaten = (EveMeldeDaten) cmd.DataItem;
            var state = meldeDaten.DatenSendung.VersandStatus;
            if(state != EveVersandStatus.Gesendet)
                return;
            
            EveDataViewAll.ValidateItsgCert(meldeDaten);

            App.Eve.EveSvSend(meldeDaten.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Protocol views print nothing and return quietly. Otherwise the procedure code selects a
        /// builder that registers data on cmd.Report and loads a template. Any other code throws
        /// NotSupportedException.
        /// </summary>
        void Print(EveDataCommandPrint cmd)
        {
            if (IsProtocol(ActiveFilter))
                return;

            var meldeDaten = (EveMeldeDaten)cmd.DataItem;

            if(meldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.DUA)
                PrintDeuev(cmd.Report, meldeDaten, cmd);
            else if(meldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BNA)
                PrintBna(cmd.Report, meldeDaten, cmd);
            else if (meldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.BEA)
                PrintBea(cmd.Report, meldeDaten, cmd);
            else if (meldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.UV)
                PrintUvl(cmd.Report, meldeDaten, cmd);
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a UV report. The creation date comes from the first entry of Vorlaufsaetze
        /// returned by GetMessageInfo, and First throws when that collection is empty.
        /// </summary>
        private void PrintUvl(
            Report report, 
            EveMeldeDaten meldeDaten,
            EveDataCommandPrint cmd)
        {
            var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            var erstellungsdatum = messageInfo.Vorlaufsaetze.First().Erstellungsdatum;
            var year = erstellungsdatum.Year;

            // Years below 2017 and from 2020 on throw NotSupportedException with a user-facing
            // message. Only 2017, 2018 and 2019 continue.
            if (year < 2017)
                throw new NotSupportedException("Berichtsausdruck für Lohnnachweise wird erst ab 2017 unterstützt.");
            if (year >= 2020)
                throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird nur noch von Lohnabzug aus unterstützt.");

            var reportObjects = new List<ReportObjectBase>();
            // The session is needed only while the report object is created and its send date is
            // looked up. Both happen inside the using block.
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                // The period key is year times 100 plus month. A file created in March 2018 gives
                // 2018 * 100 + 3 = 201803.
                reportObjects.Add(ReportObjectBase.Create(session, meldeDaten, erstellungsdatum.Year * 100 + erstellungsdatum.Month));

                // The list holds exactly one object at this point, so the loop runs once.
                foreach (var o in reportObjects)
                {
                    // The send date is looked up only when at least one sending linked to the same
                    // report has status Erfolgreich. Otherwise VersandDatum keeps whatever Create
                    // set.
                    if (session.Query<EveDatenSendung>()
                            .Where(x => x.MeldeDaten.EveMeldeDatenId == o.EveMeldeDatenId)
                            .Where(x => x.VersandStatus == EveVersandStatus.Erfolgreich)
                            .Count()
                        > 0)
                    {
                        try
                        {
                            // Takes the latest timestamp among the successful transfers of those
                            // successful sendings.
                            o.VersandDatum = session.Query<EveDatenSendung>()
                                .Where(x => x.MeldeDaten.EveMeldeDatenId == o.EveMeldeDatenId)
                                .Where(x => x.VersandStatus == EveVersandStatus.Erfolgreich)
                                .SelectMany(x => x.Uebertragungen)
                                .Where(x => x.Erfolg)
                                .Max(x => x.Timestamp);
                        }
                        catch
                        {
                            // Any exception from the lookup leaves VersandDatum null instead of
                            // aborting the print.
                            o.VersandDatum = null;
                        }
                    }
                }
            }
            // If no report object has messages, the file could not be turned into printable
            // records.
            if(reportObjects.Count(x => x.HasMessages) == 0)
                throw new NotSupportedException("Berichtsausdruck kann nicht durchgeführt werden. Ein oder mehrere Dateien enthalten ein ungültiges Format!");

            // Registered as V201701.UvlReportObject for every accepted year. The Cast throws if
            // Create returned a different type.
            report.RegisterData(reportObjects.Cast<V201701.UvlReportObject>(), "Lohnnachweis");

            // The template is chosen by creation date. When none exists, the report stays unloaded
            // and no exception is raised.
            var repFile = App.GetReportForMonth(erstellungsdatum, "SV", "Lohnnachweis.frx");
            if (repFile != null)
            {
                report.Load(repFile);
                // Watermarks and preparation happen only for a normal print. With ShowDesigner
                // set, the template is loaded but left unprepared.
                if (cmd.ShowDesigner == false)
                {
                    App.SetWatermarks(report, cmd.Outgoing);

                    report.Prepare(true);
                }
            }
        }

        /// <summary>
        /// Builds a BEA report. Files created before 2016 use the generic Record/Data layout, files
        /// from 2016 to 2019 use versioned report objects, and 2020 or later throws. storageDate
        /// can move to an earlier period so that older data formats get the matching type and
        /// template.
        /// </summary>
        private void PrintBea(
            Report report,
            EveMeldeDaten meldeDaten,
            EveDataCommandPrint cmd)
        {
            var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            var erstellungsdatum = messageInfo.Vorlaufsaetze.First().Erstellungsdatum;
            var year = erstellungsdatum.Year;
            var storageDate = erstellungsdatum;

            if (year >= 2016)
            {
                if (year >= 2020)
                    throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird nur noch von Lohnabzug aus unterstützt.");

                // A 2018 file containing DSBEV0201 records is treated as period 201701. The ?.
                // makes a null list count as empty, because null > 0 is false.
                storageDate = messageInfo.Message.DSBEV0201?.Count > 0 && year == 2018 ? new DateTime(2017, 1, 1) : storageDate;
                // A file from July to December 2019 containing DSBEV03 records falls back to
                // period 201801. The test uses the original year, so the 2018 remap above cannot
                // trigger it.
                storageDate = messageInfo.Message.DSBEV03?.Count > 0 && year == 2019 && storageDate.Month > 6 ? new DateTime(2018, 1, 1) : storageDate;

                List<ReportObjectBase> reportObjects;
                using (var session = DatabaseHelper.SessionFactory.OpenSession())
                {
                    reportObjects = new List<ReportObjectBase>
                    {
                        ReportObjectBase.Create(session, meldeDaten, storageDate.Year * 100 + storageDate.Month)
                    };
                }

                if (reportObjects.Count(x => x.HasMessages) == 0)
                    throw new NotSupportedException("Berichtsausdruck kann nicht durchgeführt werden. Ein oder mehrere Dateien enthalten ein ungültiges Format!");

                // The storage period picks the report-object type: 2016 V201601, 2017 V201701,
                // 2018 and January to June 2019 V201801, July to December 2019 V201907. Example: a
                // file created in month 9 of 2019 with DSBEV03 records gets storageDate 201801, so
                // V201801 and the 2018 template.
                if (storageDate.Year == 2016)
                {
                    report.RegisterData(reportObjects.Cast<V201601.BeaReportObject>(), "Beitragserhebung");
                }
                if (storageDate.Year == 2017)
                {
                    report.RegisterData(reportObjects.Cast<V201701.BeaReportObject>(), "Beitragserhebung");
                }
                if (storageDate.Year == 2018)
                {
                    report.RegisterData(reportObjects.Cast<V201801.BeaReportObject>(), "Beitragserhebung");
                }
                if (storageDate.Year == 2018 || (storageDate.Year == 2019 && storageDate.Month < 7))
                {
                    report.RegisterData(reportObjects.Cast<V201801.BeaReportObject>(), "Beitragserhebung");
                }
                if (storageDate.Year == 2019 && storageDate.Month > 6)
                {
                    report.RegisterData(reportObjects.Cast<V201907.BeaReportObject>(), "Beitragserhebung");
                }

            }
            else
            {
                // Before 2016, the raw report entity and the parsed file are registered as
                // "Record" and "Data" for the template to read.
                var data = new MeldeDatensatzDatei(messageInfo.Data, messageInfo.Dateiname.Name);
                report.RegisterData(new List<EveMeldeDaten> { meldeDaten }, "Record");
                report.RegisterData(new List<MeldeDatensatzDatei> { data }, "Data");
            }

            // storageDate, not the creation date, picks the template, so a remapped file also gets
            // the older template.
            var repFile = App.GetReportForMonth(storageDate, "SV", "Beitragserhebung.frx");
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
        /// Builds a BNA report with the same year bands and pre-2016 layout as PrintBea. It has a
        /// single remap and no mid-2019 split.
        /// </summary>
        private void PrintBna(
            Report report,
            EveMeldeDaten meldeDaten,
            EveDataCommandPrint cmd)
        {
            var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            var erstellungsdatum = messageInfo.Vorlaufsaetze.First().Erstellungsdatum;
            var year = erstellungsdatum.Year;
            var storageDate = erstellungsdatum;

            if (year >= 2016)
            {
                if (year >= 2020)
                    throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird nur noch von Lohnabzug aus unterstützt.");

                // A 2018 file containing BW02V11 records is treated as period 201701.
                storageDate = messageInfo.Message.BW02V11?.Count > 0 && year == 2018 ? new DateTime(2017, 1, 1) : storageDate;

                List<ReportObjectBase> reportObjects;
                using (var session = DatabaseHelper.SessionFactory.OpenSession())
                {
                    reportObjects = new List<ReportObjectBase>
                    {
                        ReportObjectBase.Create(session, meldeDaten, storageDate.Year * 100 + storageDate.Month)
                    };
                }

                if (reportObjects.Count(x => x.HasMessages) == 0)
                    throw new NotSupportedException("Berichtsausdruck kann nicht durchgeführt werden. Ein oder mehrere Dateien enthalten ein ungültiges Format!");

                if (storageDate.Year == 2016)
                {
                    report.RegisterData(reportObjects.Cast<V201601.BnaReportObject>(), "Beitragsnachweis");
                }

                if (storageDate.Year == 2017)
                {
                    report.RegisterData(reportObjects.Cast<V201701.BnaReportObject>(), "Beitragsnachweis");
                }
                if (storageDate.Year == 2018)
                {
                    report.RegisterData(reportObjects.Cast<V201801.BnaReportObject>(), "Beitragsnachweis");
                }
                // All of 2019 reuses the V201801 type.
                if (storageDate.Year == 2019)
                {
                    report.RegisterData(reportObjects.Cast<V201801.BnaReportObject>(), "Beitragsnachweis");
                }
            }
            else
            {
                var data = new MeldeDatensatzDatei(messageInfo.Data, messageInfo.Dateiname.Name);
                report.RegisterData(new List<EveMeldeDaten> { meldeDaten }, "Record");
                report.RegisterData(new List<MeldeDatensatzDatei> { data }, "Data");
            }

            var repFile = App.GetReportForMonth(storageDate, "SV", "Beitragsnachweis.frx");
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
        /// Builds a DUA report. Unlike the other builders, it first requires at least one of
        /// DSMEV02 to DSMEV05 to hold records. That check runs before the 2020 cut-off, so an empty
        /// file from 2020 reports the missing records rather than the year.
        /// </summary>
        private void PrintDeuev(
            Report report,
            EveMeldeDaten meldeDaten,
            EveDataCommandPrint cmd)
        {
            var messageInfo = App.Eve.GetMessageInfo(meldeDaten.DatenSendung.EveDatenSendungId);
            var erstellungsdatum = messageInfo.Vorlaufsaetze.First().Erstellungsdatum;
            var year = erstellungsdatum.Year;
            var storageDate = erstellungsdatum;
            if (year >= 2016)
            {
                // These four lists are read without null checks, so GetMessageInfo must return
                // them non-null for files from 2016 on.
                if (messageInfo.Message.DSMEV02.Count == 0 && messageInfo.Message.DSMEV03.Count == 0 && messageInfo.Message.DSMEV04.Count == 0 && messageInfo.Message.DSMEV05.Count == 0)
                    throw new NotSupportedException("Keine plausiblen Datensätze für Berichtsausdruck gefunden.");

                if (year >= 2020)
                    throw new NotSupportedException($"Berichtsausdruck für das Jahr {year} wird nur noch von Lohnabzug aus unterstützt.");

                // A 2018 file containing DSMEV03 records is treated as period 201701.
                storageDate = messageInfo.Message.DSMEV03?.Count > 0 && year == 2018 ? new DateTime(2017, 1, 1) : storageDate;
                // A file from July to December 2019 containing DSMEV04 records moves to 201901.
                // That period lands in the 2018 / first-half-2019 branch below and uses V201801.
                storageDate = messageInfo.Message.DSMEV04?.Count > 0 && year == 2019 && storageDate.Month > 6 ? new DateTime(2019, 1, 1) : storageDate;

                List<ReportObjectBase> reportObjects;
                using (var session = DatabaseHelper.SessionFactory.OpenSession())
                {
                    reportObjects = new List<ReportObjectBase>
                    {
                        ReportObjectBase.Create(session, meldeDaten, storageDate.Year * 100 + storageDate.Month)
                    };
                }

                if (reportObjects.Count(x => x.HasMessages) == 0)
                    throw new NotSupportedException("Berichtsausdruck kann nicht durchgeführt werden. Ein oder mehrere Dateien enthalten ein ungültiges Format!");

                if (storageDate.Year == 2016)
                {
                    report.RegisterData(reportObjects.Cast<V201601.DuaReportObject>(), "Meldungen");
                }
                if (storageDate.Year == 2017)
                {
                    report.RegisterData(reportObjects.Cast<V201701.DuaReportObject>(), "Meldungen");
                }
                if (storageDate.Year == 2018 || (storageDate.Year == 2019 && storageDate.Month < 7))
                {
                    // Hier ist kein Unterschied außer, dass die V2 Felder beinhaltet, die nur die DBS22 Prüfung benötigt
                    report.RegisterData(reportObjects.Cast<V201801.DuaReportObject>(), "Meldungen");
                }
                // Only July to December 2019 files without that remap reach the V201907 type.
                if (storageDate.Year == 2019 && storageDate.Month > 6)
                {
                    report.RegisterData(reportObjects.Cast<V201907.DuaReportObject>(), "Meldungen");
                }
            }
            else
            {
                var data = new MeldeDatensatzDatei(messageInfo.Data, messageInfo.Dateiname.Name);
                report.RegisterData(new List<EveMeldeDaten> { meldeDaten }, "Record");
                report.RegisterData(new List<MeldeDatensatzDatei> { data }, "Data");
            }

            var repFile = App.GetReportForMonth(storageDate, "SV", "DEUEV.frx");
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
        /// Deletes all items in one DbAction transaction; if any Session.Delete throws, Commit is
        /// never reached. Items are cast to EveMeldeDaten, so the list must contain only that type.
        /// </summary>
        void Delete(EveDataCommandDelete cmd)
        {
            var meldeDatenList = cmd.DataItems.Cast<EveMeldeDaten>().ToList();
            using (var db = new DbAction())
            {
                foreach (var meldeDaten in meldeDatenList)
                    db.Session.Delete(meldeDaten);
                db.Transaction.Commit();
            }
        }

        /// <summary>
        /// Fills the delete confirmation, and protocol views are never deletable. For data views
        /// the question and caption name the active filter's procedure. On every path except the
        /// protocol one, CanDelete also requires the command's IsOutgoing.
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
                // Entity names here are fixed plural strings, except BEA, which falls through to
                // its menu caption. The same default applies when ActiveFilter matches none of the
                // three tests.
                var entityName = IsDeuv(ActiveFilter) ? "DEÜV-Meldungen" :
                                IsBna(ActiveFilter) ? "Beitragsnachweise" : 
                                IsUvl(ActiveFilter) ? "UV-Lohnnachweise":
                                _MenuOutgoingBeaCaption;
                // A value the caller put in cmd.IsAllSelected wins. Otherwise the grid decides,
                // and an empty selection does not count as all.
                var queryMsg = (cmd.IsAllSelected ?? IsAllSelected(false))
                              ? $"Sind Sie sicher, dass Sie alle {entityName} aus dem Postausgang löschen wollen?"
                              : $"Sind Sie sicher, dass Sie die ausgewählten {entityName} aus dem Postausgang löschen wollen?";
                 var infoCaption = $"Löschen der {entityName}";

                FlowDocument infoText = new FlowDocument();
                infoText.Blocks.Add(new Paragraph(new Run(infoCaption)));

                cmd.QueryMessage = queryMsg;
                cmd.InfoText = infoText;
            }

            // Also runs when ActiveFilter is null; QueryMessage and InfoText then stay as the
            // caller left them.
            cmd.CanDelete = Capabilities.CanDelete && cmd.IsOutgoing;
        }

        /// <summary>
        /// Validates the certificate for the item, then passes its sending id to App.Eve.EveSvSend.
        /// No status check is made here; QuerySendConfirmation checks only the capability.
        /// </summary>
        void Send(EveDataCommandSend cmd)
        {
            var meldeDaten = (EveMeldeDaten)cmd.DataItem;

            EveDataViewAll.ValidateItsgCert(meldeDaten);

            App.Eve.EveSvSend(meldeDaten.DatenSendung.EveDatenSendungId);
        }

        /// <summary>
        /// Builds the status-query confirmation. Unlike the delete variant there is no null guard,
        /// so a null ActiveFilter gets past IsProtocol and throws in IsBna.
        /// </summary>
        void QueryReceiveConfirmation(EveDataCommandQueryReceiveInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanReceive = false;
                return;
            }

            // Names come from the caption fields, so UV uses the singular caption, unlike the send
            // and delete prompts.
            var entityName = IsBna(ActiveFilter) ? _MenuOutgoingBnaCaption : 
                             IsDeuv(ActiveFilter) ? _MenuOutgoingDeuvCaption :
                             IsUvl(ActiveFilter) ? _MenuOutgoingUvlCaption:
                             _MenuOutgoingBeaCaption;

            // An empty selection counts as all here.
            var queryMsg = IsAllSelected(true)
                          ? $"Sind Sie sicher, dass Sie den Status aller {entityName} abfragen wollen?"
                          : $"Sind Sie sicher, dass Sie den Status der ausgewählten {entityName} abfragen wollen?";

            var infoCaption = $"Status-Abfrage der {entityName}";

            var infoText = new FlowDocument();
            infoText.Blocks.Add(new Paragraph(new Run(infoCaption)));

            var records = cmd.DataItems.OfType<EveMeldeDaten>().ToList();
            // notReady is true when no item has status Gesendet. Example: three items in
            // Bereitgestellt, Gesendet and Fehlerhaft contain one Gesendet, so notReady is false
            // and receiving is allowed. Receive later skips the two items that are not Gesendet.
            var notReady = records.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count() == 0;

            cmd.QueryMessage = queryMsg;
            // The records.Count test is already implied by !notReady, since a Gesendet item means
            // at least one record.
            cmd.CanReceive = Capabilities.CanReceive && !notReady && records.Count != 0;
            cmd.InfoText = infoText;
        }
        
        /// <summary>
        /// Builds the send confirmation. Apart from the protocol check, sending is allowed whenever
        /// the capability is set, whatever the item status.
        /// </summary>
        void QuerySendConfirmation(EveDataCommandQuerySendInformation cmd)
        {
            if (IsProtocol(ActiveFilter))
            {
                cmd.CanSend = false;
                return;
            }

            var entityName = IsDeuv(ActiveFilter) ? "DEÜV-Meldungen" :
                             IsBna(ActiveFilter) ? "Beitragsnachweise" :
                             IsUvl(ActiveFilter) ? "UV-Lohnnachweise" :
                             _MenuOutgoingBeaCaption;

            // Same precedence as the delete prompt, except that an empty selection counts as all.
            var queryMsg = (cmd.IsAllSelected ?? IsAllSelected(true))
                          ? $"Sind Sie sicher, dass Sie alle {entityName} aus dem Postausgang versenden wollen?"
                          : $"Sind Sie sicher, dass Sie die ausgewählten {entityName} aus dem Postausgang versenden wollen?";
            var infoCaption = $"Versand der {entityName}";

            var infoText = new FlowDocument();
            infoText.Blocks.Add(new Paragraph(new Run(infoCaption)));

            cmd.QueryMessage = queryMsg;
            cmd.CanSend = Capabilities.CanSend;
            cmd.InfoText = infoText;
        }

        /// <summary>
        /// Loads protocol entries for the filter into the active grid. The caption-only pass
        /// returns at once, so protocol counts are never shown.
        /// </summary>
        void LoadProtocol(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly)
                return;

            using (DbAction db = new DbAction())
            {
                IQueryable<EveMessageProtocol> query = db.Session.Query<EveMessageProtocol>();

                // Range and text come from ActiveFilter's control and the result goes to
                // ActiveGrid. The load is therefore right only when dataViewFilter is the active
                // filter, as in ActiveFilter.LoadData(ActiveFilter, …).
                query = ApplyViewFilters(query);
                query = dataViewFilter.FilterMessages(dataViewFilter, query, updateCaptionOnly);

                // ToList runs the query while the session is still open; the list then becomes the
                // grid's DataContext.
                var list = query.ToList();

                ActiveGrid.DataContext = list;
            }
        }

        /// <summary>
        /// Serves both the caption-only pass and full reloads. A full reload binds the query result
        /// to the active grid and counts it. The caption-only pass counts in the database without
        /// loading entities. Either way the filter's button caption is rewritten with the count.
        /// </summary>
        void LoadData(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            using (DbAction db = new DbAction())
            {
                IQueryable<EveMeldeDaten> query = db.Session.Query<EveMeldeDaten>();

                query = ApplyViewFilters(query);
                // Caption-only counting applies in the query the same Gesendet-only rule that a
                // full reload applies to its list.
                if(updateCaptionOnly)
                {
                    // Add additional test if the filter matches outgoing data.
                    if (!IsOutgoing(dataViewFilter))
                    {
                        // Not outgoing data. The view would filter these items out.
                        query = query.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet);
                    }
                }
                // The filter's predicate follows the view filters. Both only add Where clauses, so
                // their order does not change the result.
                query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);

                int num;
                if (!updateCaptionOnly)
                {
                    // The target is ActiveGrid, so a full reload binds to the active filter's
                    // control whatever dataViewFilter is.
                    var list = query.ToList();

                    ActiveGrid.DataContext = list;
                    num = list.Count;

                    // Add additional test if the filter matches outgoing data.
                    if (!IsOutgoing(dataViewFilter))
                    {
                        // Not outgoing data. The view would filter these items out.
                        num = list.Where(x => x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet).Count();
                    }
                }
                else
                {
                    // Count runs as a database query without loading entities.
                    num = query.Count();
                }

                // Picks the base caption by prefix match; anything that is not DUA, BNA or UV is
                // treated as BEA.
                var header = IsDeuv(dataViewFilter) ? _MenuOutgoingDeuvCaption : 
                             IsBna(dataViewFilter) ? _MenuOutgoingBnaCaption : 
                             IsUvl(dataViewFilter) ? _MenuOutgoingUvlCaption:
                             _MenuOutgoingBeaCaption;

                // Example: a sent DUA list with 10 items, 7 of them Gesendet, binds all 10 to the
                // grid and sets the caption to "DEÜV-Meldungen (7)".
                UpdateButtonDescriptions(num, dataViewFilter.MenuButton, header);
            }
        }

        /// <summary>
        /// Narrows protocol entries using the range combo box and text box of the active filter's
        /// control. With no active filter, the query comes back unchanged.
        /// </summary>
        IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
        {
            if (ActiveFilter == null)
                return query;

            var now = DateTime.Now;

            var rangeFilter = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (rangeFilter != null)
            {
                // The combo box needs a selected ComboBoxItem with a string Tag. An unknown tag
                // applies no date limit, the same as "all".
                var selectedTag = (string)((ComboBoxItem)rangeFilter.SelectedItem).Tag;
                switch (selectedTag)
                {
                    case "all":
                        //Nothing to do
                        break;
                    case "last3":
                        {
                            // Start of today minus three months, in local time. AddMonths clamps
                            // the day, so from the 31st it lands on the last day of a shorter
                            // month.
                            var startDate = now.Date.AddMonths(-3);
                            query = query.Where(x => x.Timestamp >= startDate);
                            break;
                        }
                    case "last1":
                        {
                            var startDate = now.Date.AddMonths(-1);
                            query = query.Where(x => x.Timestamp >= startDate);
                            break;
                        }
                    case "today":
                        {
                            // Midnight of the current local day, so entries from earlier days are
                            // excluded.
                            var startDate = now.Date;
                            query = query.Where(x => x.Timestamp >= startDate);
                            break;
                        }
                }
            }
            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if(txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
            {
                // Keeps entries where the text is a substring of any of the five fields. How case
                // is compared depends on how the database translates Contains.
                query = query.Where(x => x.FileNumber.Contains(txtFilter.Text) 
                                      || x.FileName.Contains(txtFilter.Text)
                                      || x.DestinationName.Contains(txtFilter.Text)
                                      || x.DestinationEmail.Contains(txtFilter.Text)
                                      || x.DestinationId.Contains(txtFilter.Text));
            }

            return query;
        }

        /// <summary>
        /// Applies the same range and text narrowing to reports, dating them by ErstellDatum. With
        /// ActiveFilter null, as during the caption-only pass in the constructor, nothing is
        /// narrowed.
        /// </summary>
        IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
        {
            if (ActiveFilter == null)
                return query;

            var now = DateTime.Now;

            var rangeFilter = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");
            if (rangeFilter != null)
            {
                var selectedTag = (string)((ComboBoxItem)rangeFilter.SelectedItem).Tag;
                switch (selectedTag)
                {
                    case "all":
                        //Nothing to do
                        break;
                    case "last3":
                        {
                            var startDate = now.Date.AddMonths(-3);
                            query = query.Where(x => x.ErstellDatum >= startDate);
                            break;
                        }
                    case "last1":
                        {
                            var startDate = now.Date.AddMonths(-1);
                            query = query.Where(x => x.ErstellDatum >= startDate);
                            break;
                        }
                    case "today":
                        {
                            var startDate = now.Date;
                            query = query.Where(x => x.ErstellDatum >= startDate);
                            break;
                        }
                }
            }
            var txtFilter = (TextBox)ActiveFilter.ViewControl.FindName("txtFilter");
            if (txtFilter != null && !string.IsNullOrEmpty(txtFilter.Text))
            {
                // Searches four fields here instead of five.
                query = query.Where(x => x.DateiNummer.Contains(txtFilter.Text)
                                      || x.DateiName.Contains(txtFilter.Text)
                                      || x.EmpfaengerName.Contains(txtFilter.Text)
                                      || x.EmpfaengerBN.Contains(txtFilter.Text));
            }

            return query;
        }

        /// <summary>
        /// A count of zero leaves the bare caption; any other count is appended in parentheses. The
        /// caption keeps the prefix that the Is* tests rely on.
        /// </summary>
        void UpdateButtonDescriptions(int count, RadioButtonTool menuButton, string menuButtonText)
        {
            menuButton.Caption = count > 0
                               ? $"{menuButtonText} ({count})"
                               : menuButtonText;
        }

        /// <summary>
        /// Returns the chosen report items as a list of EveMeldeDaten. The list is empty when no
        /// grid is active or a protocol view is shown.
        /// </summary>
        public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected)
        {
            var retval = new List<EveMeldeDaten>();

            if (ActiveGrid == null)
                return retval;

            if (IsProtocol(ActiveFilter))
                return retval;

            // When IsAllSelected holds, every EveMeldeDaten in the DataSource is returned.
            if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                retval.AddRange(ActiveGrid.DataSource.OfType<EveMeldeDaten>());
            }
            else if ( ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
            {
                // Reached with the flag set when no records but some cells are selected. Each item
                // behind the selected cells is returned once, so three cells across two rows give
                // two items.
                retval.AddRange(ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record).OfType<DataRecord>().Select(x => x.DataItem).OfType<EveMeldeDaten>().Distinct());
            }
            else
            {
                // Otherwise the selected records are returned. With the flag unset and only cells
                // selected, the list comes back empty.
                retval.AddRange(ActiveGrid.SelectedItems.Records.OfType<DataRecord>().Select(x => (EveMeldeDaten)x.DataItem));
            }
            return retval;
        }

        public RibbonTabItem GetRibbonTab()
        {
            return _RibbonTab;
        }

        /// <summary>
        /// Union of both lists, data filters first.
        /// </summary>
        public IEnumerable<EveDataViewGroupFilter> GroupFilters
        {
            get
            {
                return _GroupFiltersData.Union(_GroupFiltersProtocol);
            }
        }

        /// <summary>
        /// Plain property; setting it loads nothing.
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
        /// The grid named xdgData in the active filter's view control, or null when there is no
        /// active filter.
        /// </summary>
        XamDataGrid ActiveGrid
        {
            get
            {
                return ActiveFilter != null
                     ? (XamDataGrid)ActiveFilter.ViewControl.FindName("xdgData")
                     : null;
            }
        }

        /// <summary>
        /// Looks up the name in the host ribbon kept by CreateRibbonTab.
        /// </summary>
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
        /// Accepts exactly the four procedure codes that Print handles; deepSearch is not used.
        /// </summary>
        public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
        {
            return verfahren == EveMeldeDatenVerfahrensKuerzel.BEA ||
                   verfahren == EveMeldeDatenVerfahrensKuerzel.BNA ||
                   verfahren == EveMeldeDatenVerfahrensKuerzel.UV ||
                   verfahren == EveMeldeDatenVerfahrensKuerzel.DUA;
        }

        /// <summary>
        /// Protocol filters under grpShowAll are left out of the first tab, so only the grpProtocol
        /// protocol filters show there. Every other case returns Normal.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
        {
            if (filter.ViewControl is ProtocolsHealthInsuranceFromDb)
            {
                // just add Krankenkassen → Protokolle to the first tab
                if (inFirstTab && filter.GroupId == "grpShowAll")
                {
                    return EveDataViewOutlookGroupBehaviour.Ignore;
                }
            }
            return EveDataViewOutlookGroupBehaviour.Normal;
        }
    }
}
