/*
 * Shows five kinds of protocol records in a grid: general actions, SV transfers, ELSTER transfers,
 * SV number imports and SV message imports. The constructor takes a ribbon tab, registers two
 * group filters per kind (one under "grpProtocol" and one under the "Protokolle" subgroup of
 * "grpShowAll"), and wires each view's range combo box. Each filter bundles a radio button, a view
 * control, a kind-specific query filter and a loader delegate. Checking a button sets
 * ActiveFilter. Load commands and range changes then call that filter's loader, which applies the
 * date range and the kind filter, queries the database and binds the result to the grid. Export
 * and print choose their format from the active button's caption prefix.
 */
using QUANEDEX.Olump.Communication.DeuvMessagesControls;
using QUANEDEX.Olump.Communication.ElsterMessagesControls;
using QUANEDEX.Olump.Communication.ProtocolControls;
using QUANEDEX.Olump.DataCommand;
using Quanedex.Entities;
using Eve.Uebertragung;
using FastReport;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Ribbon;
using NHibernate.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace QUANEDEX.Olump.DataViews
{
    public class EveDataViewProtocols : IEveDataView
    {
        /// <summary>
        /// All flags are false, so the host offers no send, receive or delete actions for this
        /// view; the matching query commands in Execute are accepted and do nothing.
        /// </summary>
        private EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities
        {
            CanSend = false,
            CanReceive = false,
            CanDelete = false
        };

        /// <summary>
        /// Each view control is created once and shared by both filters of its kind, so the
        /// "grpProtocol" and "grpShowAll" entries show the same grid and the same range combo box.
        /// </summary>
        private ProtocolsHealthInsuranceFromDb _ProtocolsHealthInsuranceFromDb = new ProtocolsHealthInsuranceFromDb();
        /// <summary>
        /// Caption fields are assigned in CreateGroupFilters before the matching buttons are built,
        /// and the Is*Protocol checks later use them as prefixes to match the active button's
        /// caption.
        /// </summary>
        private string _MenuProtocolsSvFromDbCaption;

        private ProtocolsElsterFromDb _ProtocolsElster = new ProtocolsElsterFromDb();
        private string _MenuProtocolsElsterCaption;

        private ProtocolsSocialSecurityNumber _ProtocolsSocialSecurityNumber = new ProtocolsSocialSecurityNumber();
        private string _MenuProtocolsSvNrCaption;

        private ProtocolsMessages _ProtocolsMessages = new ProtocolsMessages();
        private string _MenuProtocolsMessagesCaption;

        private ProtocolsActions _ProtocolsActions = new ProtocolsActions();
        private string _MenuProtocolsActionsCaption;

        /// <summary>
        /// Filled by CreateGroupFilters with ten entries, five kinds each registered under two
        /// groups, and searched by reference in GetFilterForSender.
        /// </summary>
        private List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();

        /// <summary>
        /// Null until a menu button is checked; the loaders, ActiveGrid and the range filters all
        /// read their view control from this filter.
        /// </summary>
        private EveDataViewGroupFilter _ActiveFilter;
        /// <summary>
        /// The list from the last real load; ShowProtocol and Print do nothing while it is still
        /// null, which is the case before any load with updateCaptionOnly false.
        /// </summary>
        private IList _ActiveData;
        private XamRibbon _Ribbon;
        private RibbonTabItem _RibbonTab;

        /// <summary>
        /// The tab must exist before the filters are built, and the view controls are
        /// field-initialised, so their combo boxes can be found by AttachToViewControlEvents.
        /// </summary>
        public EveDataViewProtocols()
        {
            CreateRibbonTab();
            CreateGroupFilters();
            AttachToViewControlEvents();
        }

        /// <summary>
        /// Matches the two places where CreateGroupFilters registers filters: the "grpProtocol"
        /// group itself or the "Protokolle" subgroup of "grpShowAll".
        /// </summary>
        private bool IsProtocol(EveDataViewGroupFilter groupFilter)
        {
            return groupFilter.GroupId == "grpProtocol" || (groupFilter.GroupId == "grpShowAll" && groupFilter.SubGroupName == "Protokolle");
        }

        /// <summary>
        /// Dispatcher.Invoke reads the caption on the button's UI thread and blocks until it
        /// returns, so the check also works when called from another thread. Because "SV" is a
        /// prefix of "SV-Nummern" and "SV-Meldungsimporte", this test also matches those buttons,
        /// so callers check the longer captions first.
        /// </summary>
        private bool IsSvProtocolFromDb(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Dispatcher.Invoke(() =>
            {
                return filter.MenuButton.Caption.StartsWith(_MenuProtocolsSvFromDbCaption);
            });
        }

        /// <summary>
        /// Matches buttons whose caption starts with "ELSTER", reading it on the button's
        /// dispatcher thread.
        /// </summary>
        private bool IsElsterProtocol(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Dispatcher.Invoke(() =>
            {
                return filter.MenuButton.Caption.StartsWith(_MenuProtocolsElsterCaption);
            });
        }

        /// <summary>
        /// Matches the "SV-Nummern" buttons; ShowProtocol and Print test this before
        /// IsSvProtocolFromDb because the shorter "SV" prefix would match these buttons as well.
        /// </summary>
        private bool IsSocialSecurityNumberProtocol(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Dispatcher.Invoke(() =>
            {
                return filter.MenuButton.Caption.StartsWith(_MenuProtocolsSvNrCaption);
            });
        }

        /// <summary>
        /// Matches the "SV-Meldungsimporte" buttons, whose records LoadDataProtocolsMessages
        /// selects by Source; like the SV number check, it must come before the plain "SV" prefix
        /// test.
        /// </summary>
        private bool IsSvErrorProtocol(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Dispatcher.Invoke(() =>
            {
                return filter.MenuButton.Caption.StartsWith(_MenuProtocolsMessagesCaption);
            });
        }

        /// <summary>
        /// Matches the "Allgemein" buttons, the only kind backed by EveProtocol records instead of
        /// EveMessageProtocol or EveSvnr.
        /// </summary>
        private bool IsGenericProtocol(EveDataViewGroupFilter filter)
        {
            return filter.MenuButton.Dispatcher.Invoke(() =>
            {
                return filter.MenuButton.Caption.StartsWith(_MenuProtocolsActionsCaption);
            });
        }

        /// <summary>
        /// Mirrors IsProtocol for the outgoing box: the "grpOutgoing" group or the "Postausgang"
        /// subgroup of "grpShowAll".
        /// </summary>
        private bool IsOutgoing(EveDataViewGroupFilter filter)
        {
            return filter.GroupId == "grpOutgoing" || (filter.GroupId == "grpShowAll" && filter.SubGroupName == "Postausgang");
        }

        /// <summary>
        /// Each view's combo box is looked up by its XAML name "cmbRange", and all of them share
        /// one handler, so a change in any of them reloads the active filter. The actions view is
        /// not subscribed here.
        /// </summary>
        private void AttachToViewControlEvents()
        {
            ((ComboBox)_ProtocolsElster.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_ProtocolsSocialSecurityNumber.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_ProtocolsMessages.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((ComboBox)_ProtocolsHealthInsuranceFromDb.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
        }

        /// <summary>
        /// Reloads whichever filter is active, not the one owning the sender. Passing false forces
        /// a real database query instead of the caption-only shortcut.
        /// </summary>
        private void cmbRange_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ActiveFilter.LoadData(ActiveFilter, false);
        }

        /// <summary>
        /// Compares by reference against each registered button. Because every filter gets its own
        /// button, the grpProtocol and grpShowAll entries of the same kind are told apart. An
        /// unregistered sender throws KeyNotFoundException.
        /// </summary>
        private EveDataViewGroupFilter GetFilterForSender(object sender)
        {
            foreach (var current in _GroupFilters)
            {
                if (current.MenuButton == sender)
                {
                    return current;
                }
            }

            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Only sets ActiveFilter and does not load data; the grid is filled when a load command or
        /// a range change follows.
        /// </summary>
        private void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }

        /// <summary>
        /// The button caption comes from the field, so _MenuProtocolsElsterCaption must be set
        /// before this call. The same view control goes into both the grpProtocol and grpShowAll
        /// entries.
        /// </summary>
        private void CreateGroupFiltersElster(string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuButtonProtocols = new RadioButtonTool { Caption = _MenuProtocolsElsterCaption };
            menuButtonProtocols.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuButtonProtocols,
                ViewControl = _ProtocolsElster,
                FilterMessages = LoadDataProtocolsElster,
                LoadData = LoadProtocolMessages
            });
        }

        /// <summary>
        /// Uses FilterMessages with the generic message loader, so data goes through
        /// ApplyViewFilters on Timestamp and then through the SV source and method filter.
        /// </summary>
        private void CreateGroupFiltersHealthInsuranceFromDb(string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuButtonProtocols = new RadioButtonTool { Caption = _MenuProtocolsSvFromDbCaption };
            menuButtonProtocols.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuButtonProtocols,
                ViewControl = _ProtocolsHealthInsuranceFromDb,
                FilterMessages = LoadDataProtocolsHealthInsuranceFromDb,
                LoadData = LoadProtocolMessages
            });
        }

        /// <summary>
        /// The only kind wired to FilterSvNumbers and LoadProtocolSocialSecurityNumber, which query
        /// EveSvnr instead of message protocol records.
        /// </summary>
        private void CreateGroupFiltersSocialSecurityNumber(string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuButtonProtocols = new RadioButtonTool { Caption = _MenuProtocolsSvNrCaption };
            menuButtonProtocols.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuButtonProtocols,
                ViewControl = _ProtocolsSocialSecurityNumber,
                FilterSvNumbers = LoadDataProtocolsSocialSecurityNumber,
                LoadData = LoadProtocolSocialSecurityNumber
            });
        }

        /// <summary>
        /// Shares the message loader with the SV and ELSTER kinds; only the FilterMessages
        /// delegate, which selects by Source, differs.
        /// </summary>
        private void CreateGroupFiltersMessages(string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuButtonProtocols = new RadioButtonTool { Caption = _MenuProtocolsMessagesCaption };
            menuButtonProtocols.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuButtonProtocols,
                ViewControl = _ProtocolsMessages,
                FilterMessages = LoadDataProtocolsMessages,
                LoadData = LoadProtocolMessages
            });
        }

        /// <summary>
        /// The only kind wired to FilterProtocol and LoadMessages, which query EveProtocol entries.
        /// </summary>
        private void CreateGroupFiltersActions(string groupIdProtocols, string subGroupNameProtocols)
        {
            var menuButtonProtocols = new RadioButtonTool { Caption = _MenuProtocolsActionsCaption };
            menuButtonProtocols.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdProtocols,
                SubGroupName = subGroupNameProtocols,
                MenuButton = menuButtonProtocols,
                ViewControl = _ProtocolsActions,
                FilterProtocol = LoadDataProtocolsActions,
                LoadData = LoadMessages
            });
        }

        /// <summary>
        /// Each caption field is set immediately before its two Create calls, because the new
        /// buttons copy it as their caption. The grpProtocol entry uses the caption as its subgroup
        /// name, and the grpShowAll entry always uses "Protokolle".
        /// </summary>
        private void CreateGroupFilters()
        {
            // Actions
            _MenuProtocolsActionsCaption = "Allgemein";

            CreateGroupFiltersActions("grpProtocol", "Allgemein");
            CreateGroupFiltersActions("grpShowAll", "Protokolle");

            // HealthInsuranceFromDb
            _MenuProtocolsSvFromDbCaption = "SV";

            CreateGroupFiltersHealthInsuranceFromDb("grpProtocol", "SV");
            CreateGroupFiltersHealthInsuranceFromDb("grpShowAll", "Protokolle");

            // Elster
            _MenuProtocolsElsterCaption = "ELSTER";

            CreateGroupFiltersElster("grpProtocol", "ELSTER");
            CreateGroupFiltersElster("grpShowAll", "Protokolle");

            // Social Security Number
            _MenuProtocolsSvNrCaption = "SV-Nummern";

            CreateGroupFiltersSocialSecurityNumber("grpProtocol", "SV-Nummern");
            CreateGroupFiltersSocialSecurityNumber("grpShowAll", "Protokolle");

            // Messages
            _MenuProtocolsMessagesCaption = "SV-Meldungsimporte";

            CreateGroupFiltersMessages("grpProtocol", "SV-Meldungsimporte");
            CreateGroupFiltersMessages("grpShowAll", "Protokolle");

            // Passing true makes every loader return at once, so building the view runs no
            // database query; ActiveFilter is still null at this point anyway.
            foreach (var current in _GroupFilters)
            {
                current.LoadData(current, true);
            }
        }

        /// <summary>
        /// Passes the query through as is, so general actions are limited only by the date range
        /// from ApplyViewFilters.
        /// </summary>
        private IQueryable<EveProtocol> LoadDataProtocolsActions(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<EveProtocol> query,
            bool rowCount)
        {
            return query;
        }

        /// <summary>
        /// Keeps entries whose VerfahrensKuerzel is one of the six KSV procedures, the same set
        /// that LoadDataProtocolsHealthInsuranceFromDb uses on Method.
        /// </summary>
        private IQueryable<ProtokollEintrag> LoadDataProtocolsHealthInsurance(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<ProtokollEintrag> query,
            bool rowCount)
        {
            return query.Where(x =>
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_Beitragsnachweis_Einzeln_Kompakt ||
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Sofortmeldung ||
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Entgeltabrech ||
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Bescheinigung ||
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Unfallmeldung ||
                x.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Arbeitnehmer);
        }

        /// <summary>
        /// Keeps only the LSB and LSA methods; no Source condition applies, unlike the SV variant.
        /// </summary>
        private IQueryable<EveMessageProtocol> LoadDataProtocolsElster(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<EveMessageProtocol> query,
            bool rowCount)
        {
            return query.Where(x => x.Method == EveMeldeDatenVerfahrensKuerzel.LSB || x.Method == EveMeldeDatenVerfahrensKuerzel.LSA);
        }

        /// <summary>
        /// Returns the query unchanged; SV number rows are limited only by the DatenGespeichert
        /// range.
        /// </summary>
        private IQueryable<EveSvnr> LoadDataProtocolsSocialSecurityNumber(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<EveSvnr> query,
            bool rowCount)
        {
            return query;
        }

        /// <summary>
        /// Requires a non-null Source other than "SvNumberImport" and one of six KSV methods. A row
        /// with a null Source is excluded here and shown under the messages kind instead.
        /// </summary>
        private IQueryable<EveMessageProtocol> LoadDataProtocolsHealthInsuranceFromDb(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<EveMessageProtocol> query,
            bool rowCount)
        {
            return query.Where(x => x.Source != null && x.Source != "SvNumberImport").Where(x =>
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_Beitragsnachweis_Einzeln_Kompakt ||
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Sofortmeldung ||
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Entgeltabrech ||
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Bescheinigung ||
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Unfallmeldung ||
                x.Method == EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Arbeitnehmer);
        }

        /// <summary>
        /// The complement of the Source condition above: null Source or "SvNumberImport". For
        /// example, a KSV_DEUEV_Sofortmeldung row with a null Source appears here and not under
        /// "SV". This filter applies no method condition.
        /// </summary>
        private IQueryable<EveMessageProtocol> LoadDataProtocolsMessages(
            EveDataViewGroupFilter dataViewFilter,
            IQueryable<EveMessageProtocol> query,
            bool rowCount)
        {
            return query.Where(x => x.Source == null || x.Source == "SvNumberImport");
        }

        /// <summary>
        /// Takes the first tab of a ProtocolRibbon and removes it from that ribbon so the host can
        /// place it elsewhere. The ribbon itself is kept so FindRibbonControl can resolve names.
        /// </summary>
        private void CreateRibbonTab()
        {
            var control = new ProtocolRibbon();

            _Ribbon = control.xamRibbon;
            _RibbonTab = _Ribbon.Tabs[0];
            control.xamRibbon.Tabs.Remove(_RibbonTab);
        }

        /// <summary>
        /// Dispatch compares exact runtime types, so a subclass of a known command does not match
        /// and ends in NotImplementedException.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                // Reloads through the active filter's loader; ActiveFilter must already be set by
                // a checked button.
                ActiveFilter.LoadData(ActiveFilter, false);
                return;
            }

            if (command.GetType() == typeof(EveDataCommandPrint))
            {
                var cmd = (EveDataCommandPrint)command;
                Print(cmd);
                return;
            }

            if (command.GetType() == typeof(EveDataCommandShowProtocol))
            {
                var cmd = (EveDataCommandShowProtocol)command;
                ShowProtocol(cmd);
                return;
            }

            // Send, receive and delete queries are accepted without changes, which fits the
            // all-false capabilities.
            if (command.GetType() == typeof(EveDataCommandQuerySendInformation) ||
                command.GetType() == typeof(EveDataCommandQueryReceiveInformation) ||
                command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                return;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Exports the command's DataItems rather than _ActiveData, which only acts as a guard that
        /// something has been loaded. Each branch writes a tab-separated file under the temp
        /// folder, overwriting it (append false) in UTF-8 with a byte order mark, and stores the
        /// path in cmd.OutputFileName for the caller.
        /// </summary>
        private void ShowProtocol(EveDataCommandShowProtocol cmd)
        {
            if (_ActiveData == null)
            {
                return;
            }

            // SV number and message import checks come before the SV check further down because
            // "SV" is a prefix of both captions.
            if (IsSocialSecurityNumberProtocol(ActiveFilter))
            {
                cmd.OutputFileName = Path.Combine(Path.GetTempPath(), "transfer-protocol-sv-numbers.txt");

                using (var writer = new StreamWriter(cmd.OutputFileName, false, new UTF8Encoding(true)))
                {
                    WriteProtocol(writer, cmd.DataItems.Cast<EveSvnr>().ToList());
                }
            }
            else if (IsSvErrorProtocol(ActiveFilter))
            {
                cmd.OutputFileName = Path.Combine(Path.GetTempPath(), "transfer-protocol-sv-errors.txt");

                using (var writer = new StreamWriter(cmd.OutputFileName, false, new UTF8Encoding(true)))
                {
                    WriteProtocol(writer, cmd.DataItems.Cast<EveMessageProtocol>().ToList());
                }
            }
            else if (IsGenericProtocol(ActiveFilter))
            {
                cmd.OutputFileName = Path.Combine(Path.GetTempPath(), "action-protocol.txt");

                using (var writer = new StreamWriter(cmd.OutputFileName, false, new UTF8Encoding(true)))
                {
                    WriteProtocol(writer, cmd.DataItems.Cast<EveProtocol>().ToList());
                }
            }
            else
            {
                // Only the SV and ELSTER kinds reach this branch. The file name is chosen here and
                // the record format is shared, since both are EveMessageProtocol rows.
                if (IsSvProtocolFromDb(ActiveFilter))
                {
                    cmd.OutputFileName = Path.Combine(Path.GetTempPath(), "transfer-protocol-sv.txt");
                }
                else if (IsElsterProtocol(ActiveFilter))
                {
                    cmd.OutputFileName = Path.Combine(Path.GetTempPath(), "transfer-protocol-elster.txt");
                }

                using (var writer = new StreamWriter(cmd.OutputFileName, false, new UTF8Encoding(true)))
                {
                    WriteProtocol(writer, cmd.DataItems.Cast<EveMessageProtocol>().ToList());
                }
            }
        }

        /// <summary>
        /// Writes one line of 13 tab-separated fields per entry, with Timestamp as "yyyy-MM-dd
        /// HH:mm:ss". A null SourceId, ActionInfo or Details becomes an empty field so the column
        /// count stays fixed.
        /// </summary>
        private void WriteProtocol(StreamWriter writer, IEnumerable<EveProtocol> entries)
        {
            foreach (var item in entries)
            {
                writer.WriteLine(
                    "{0}\t{1}\t{2:yyyy-MM-dd HH:mm:ss}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}",
                    item.Id,
                    item.OperationId,
                    item.Timestamp,
                    item.Source,
                    item.SourceId != null ? item.SourceId.Value.ToString() : string.Empty,
                    item.SourceDescription,
                    item.ActionId,
                    item.ActionInfo ?? string.Empty,
                    item.ActionDescription,
                    item.Method,
                    item.IsError,
                    item.Status,
                    item.Details ?? string.Empty);
            }
        }

        /// <summary>
        /// Writes 12 tab-separated fields per SV number row, with Geburtsdatum formatted as
        /// "dd.MM.yyyy"; DatenGespeichert uses the default format.
        /// </summary>
        private void WriteProtocol(TextWriter writer, IEnumerable<EveSvnr> entries)
        {
            foreach (var item in entries)
            {
                writer.WriteLine(
                    "{0}\t{1}\t{2}\t{3}\t{4}\t{5:dd.MM.yyyy}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}",
                    item.DatenGespeichert,
                    item.Betriebsnummer,
                    item.Versicherungsnummer,
                    item.Vorname,
                    item.Familienname,
                    item.Geburtsdatum,
                    item.Geburtsort,
                    item.Strasse,
                    item.Hausnummer,
                    item.Plz,
                    item.Wohnort,
                    item.Notiz);
            }
        }

        /// <summary>
        /// Writes 12 fields per message. FileNumber is padded to six digits, so 42 becomes
        /// "000042". IsTest is written as "Testdaten" or "Echtdaten". The nullable IsAcknowledged
        /// becomes "Ja", "Nein" or an empty field when null.
        /// </summary>
        private void WriteProtocol(TextWriter writer, IEnumerable<EveMessageProtocol> entries)
        {
            foreach (var item in entries)
            {
                writer.WriteLine(
                    "{0}\t{1}\t{2}\t{3}\t{4:D6}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}",
                    item.Timestamp,
                    item.Action,
                    item.StatusText,
                    item.IsTest ? "Testdaten" : "Echtdaten",
                    item.FileNumber,
                    item.Response,
                    item.IsAcknowledged == true ? "Ja" : item.IsAcknowledged == false ? "Nein" : string.Empty,
                    item.DestinationName,
                    item.DestinationId,
                    item.DestinationEmail,
                    item.FileName,
                    item.Method);
            }
        }

        /// <summary>
        /// Registers the command's data as "Data" in the FastReport report, picks a report file for
        /// the current year by kind, loads and prepares it. SV numbers cannot be printed and raise
        /// an ApplicationException with a message for the user.
        /// </summary>
        private void Print(EveDataCommandPrint cmd)
        {
            if (_ActiveData == null)
            {
                return;
            }

            if (IsSocialSecurityNumberProtocol(ActiveFilter))
            {
                throw new ApplicationException("Der Ausdruck der SV-Nummern wird nicht unterstützt.");
            }

            var report = cmd.Report;
            var data = cmd.DataItem as IEnumerable;
            var year = DateTime.Now.Year;

            report.RegisterData(data, "Data");

            string reportFileName;

            // SV message imports and SV transfers both use the SV TransferProtocolFromDb report.
            // The message import check comes first because its caption also starts with "SV".
            if (IsSvErrorProtocol(ActiveFilter))
            {
                reportFileName = App.GetReportForYear(year, "SV", "TransferProtocolFromDb.frx");
            }
            else if (IsSvProtocolFromDb(ActiveFilter))
            {
                reportFileName = App.GetReportForYear(year, "SV", "TransferProtocolFromDb.frx");
            }
            else if (IsGenericProtocol(ActiveFilter))
            {
                reportFileName = App.GetReportForYear(year, "Generic", "Protocol.frx");
            }
            else
            {
                reportFileName = App.GetReportForYear(year, "Elster", "TransferProtocolFromDb.frx");
            }

            // When App.GetReportForYear returns null, no report is loaded or prepared, although
            // the data has already been registered.
            if (reportFileName != null)
            {
                report.Load(reportFileName);

                // Watermarks are applied only for normal printing, and the design view gets the
                // report without them.
                if (cmd.ShowDesigner == false)
                {
                    App.SetWatermarks(report, cmd.Outgoing);
                }

                report.Prepare(true);
            }
        }

        /// <summary>
        /// On a caption-only call it returns before opening a session. Otherwise it composes the
        /// date range and then the kind filter onto one query, which runs once at ToList.
        /// </summary>
        private void LoadProtocolSocialSecurityNumber(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly)
            {
                return;
            }

            using (var action = new DbAction())
            {
                var query = action.Session.Query<EveSvnr>();
                query = ApplyViewFilters(query);
                query = dataViewFilter.FilterSvNumbers(dataViewFilter, query, updateCaptionOnly);
                // ToList must run inside the using block: the query is deferred and needs the
                // session that DbAction disposes at the end.
                var items = query.ToList();
                // The grid comes from ActiveFilter, not from dataViewFilter, so the result appears
                // in the active view's grid; the same list is kept in _ActiveData for export and
                // print.
                ActiveGrid.DataContext = _ActiveData = items;
            }
        }

        /// <summary>
        /// Shared by the SV, ELSTER and message import kinds; the FilterMessages delegate of the
        /// passed filter is what tells them apart.
        /// </summary>
        private void LoadProtocolMessages(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly)
            {
                return;
            }

            using (var action = new DbAction())
            {
                var query = action.Session.Query<EveMessageProtocol>();
                query = ApplyViewFilters(query);
                query = dataViewFilter.FilterMessages(dataViewFilter, query, updateCaptionOnly);
                var items = query.ToList();
                ActiveGrid.DataContext = _ActiveData = items;
            }
        }

        /// <summary>
        /// Loads EveProtocol entries for the general actions kind through FilterProtocol, with the
        /// same caption-only shortcut and session lifetime as the other loaders.
        /// </summary>
        private void LoadMessages(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            if (updateCaptionOnly)
            {
                return;
            }

            using (var action = new DbAction())
            {
                var query = action.Session.Query<EveProtocol>();
                query = ApplyViewFilters(query);
                query = dataViewFilter.FilterProtocol(dataViewFilter, query, updateCaptionOnly);
                var items = query.ToList();
                ActiveGrid.DataContext = _ActiveData = items;
            }
        }

        /// <summary>
        /// Reads the range from the active view's "cmbRange" and filters on DatenGespeichert. Tags
        /// "last3" and "last1" go back three and one months from today's midnight, and "today"
        /// starts at midnight. "all" or any unknown tag leaves the query unchanged. AddMonths
        /// clamps the day, so "last1" run on the 31st starts on the last day of a shorter previous
        /// month.
        /// </summary>
        private IQueryable<EveSvnr> ApplyViewFilters(IQueryable<EveSvnr> query)
        {
            if (ActiveFilter == null)
            {
                return query;
            }

            var now = DateTime.Now;
            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");

            // A view without a combo box named "cmbRange" gets no date restriction.
            if (cmbRange != null)
            {
                var range = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;

                switch (range)
                {
                    case "all":
                        break;

                    case "last3":
                        {
                            // startDate is held in a local so the query captures a fixed value
                            // instead of re-reading the clock.
                            var startDate = now.Date.AddMonths(-3);
                            query = query.Where(x => x.DatenGespeichert >= startDate);
                            break;
                        }

                    case "last1":
                        {
                            var startDate = now.Date.AddMonths(-1);
                            query = query.Where(x => x.DatenGespeichert >= startDate);
                            break;
                        }

                    case "today":
                        {
                            var startDate = now.Date;
                            query = query.Where(x => x.DatenGespeichert >= startDate);
                            break;
                        }
                }
            }

            return query;
        }

        /// <summary>
        /// Same range rules as the EveSvnr overload but filters on Timestamp; used by the SV,
        /// ELSTER and message import loaders.
        /// </summary>
        private IQueryable<EveMessageProtocol> ApplyViewFilters(IQueryable<EveMessageProtocol> query)
        {
            if (ActiveFilter == null)
            {
                return query;
            }

            var now = DateTime.Now;
            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");

            if (cmbRange != null)
            {
                var range = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;

                switch (range)
                {
                    case "all":
                        break;

                    case "last3":
                        {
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
                            var startDate = now.Date;
                            query = query.Where(x => x.Timestamp >= startDate);
                            break;
                        }
                }
            }

            return query;
        }

        /// <summary>
        /// Same range rules again, on EveProtocol.Timestamp, for the general actions loader.
        /// </summary>
        private IQueryable<EveProtocol> ApplyViewFilters(IQueryable<EveProtocol> query)
        {
            if (ActiveFilter == null)
            {
                return query;
            }

            var now = DateTime.Now;
            var cmbRange = (ComboBox)ActiveFilter.ViewControl.FindName("cmbRange");

            if (cmbRange != null)
            {
                var range = (string)((ComboBoxItem)cmbRange.SelectedItem).Tag;

                switch (range)
                {
                    case "all":
                        break;

                    case "last3":
                        {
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
                            var startDate = now.Date;
                            query = query.Where(x => x.Timestamp >= startDate);
                            break;
                        }
                }
            }

            return query;
        }

        /// <summary>
        /// True in two cases: nothing at all is selected (no records and no cells) and the caller
        /// allows that to count as all, or the number of selected records equals the item count of
        /// DataSource. For example, with 10 items and 10 selected records it returns true.
        /// </summary>
        private bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null)
            {
                return false;
            }

            return (ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0 && allowNoneSelectedAsAllSelected) ||
                (ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.Cast<object>().Count());
        }

        /// <summary>
        /// Returns DataItems in one of three ways: every record when IsAllSelected holds, the
        /// distinct rows of selected cells when no records are selected and the caller allows it,
        /// or the selected records. With no active grid the list is empty.
        /// </summary>
        public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected)
        {
            var result = new List<object>();

            if (ActiveGrid == null)
            {
                return result;
            }

            if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                result.AddRange(ActiveGrid.Records.OfType<DataRecord>().Select(x => x.DataItem));
            }
            else if (ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
            {
                // This branch is reached only when cells are selected, since "nothing selected"
                // was already treated as all. Distinct stops two cells of one row from adding the
                // same item twice.
                result.AddRange(ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select(x => x.Record).Distinct().OfType<DataRecord>().Select(x => x.DataItem));
            }
            else
            {
                // With allowNoneSelectedAsAllSelected false and only cells selected, no records
                // are selected, so this returns an empty list.
                result.AddRange(ActiveGrid.SelectedItems.Records.OfType<DataRecord>().Select(x => x.DataItem));
            }

            return result;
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
        /// Looks up the grid named "xdgData" inside the active view control on every access; it is
        /// null while no filter is active.
        /// </summary>
        private XamDataGrid ActiveGrid
        {
            get
            {
                if (ActiveFilter == null)
                {
                    return null;
                }

                return (XamDataGrid)ActiveFilter.ViewControl.FindName("xdgData");
            }
        }

        /// <summary>
        /// Resolves names in the ribbon that CreateRibbonTab kept, even though its tab has been
        /// moved out of it.
        /// </summary>
        public object FindRibbonControl(string name)
        {
            return _Ribbon.FindName(name);
        }

        public EveDataViewCapabilities Capabilities => _Capabilities;

        /// <summary>
        /// Returns false for every procedure, so this view does not claim any
        /// EveMeldeDatenVerfahrensKuerzel.
        /// </summary>
        public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
        {
            return false;
        }

        /// <summary>
        /// In the first tab the "grpProtocol" group is shown without subgroups. Outside the first
        /// tab the "grpShowAll" group is ignored. Every other combination, such as "grpProtocol"
        /// outside the first tab, is Normal.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
        {
            var groupId = filter.GroupId;

            if (inFirstTab && groupId == "grpProtocol")
            {
                return EveDataViewOutlookGroupBehaviour.NoSubGroup;
            }
            else
            {
                if (!inFirstTab && groupId == "grpShowAll")
                {
                    return EveDataViewOutlookGroupBehaviour.Ignore;
                }
            }

            return EveDataViewOutlookGroupBehaviour.Normal;
        }
    }
}
