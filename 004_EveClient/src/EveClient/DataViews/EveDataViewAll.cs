/*
 * Gives one combined list of all reports, split into an outbox and a sent list. Each list is a
 * group filter that pairs a ribbon radio button, a view control and a query delegate. Grid events
 * and ribbon commands go to `LoadData`, which builds an NHibernate query, narrows it with the
 * active view's date range and text box, and then applies the filter's query. Commands that depend
 * on a report's procedure code go to whichever view in `DataViews` accepts that code. Send and
 * receive first check the client's certificates.
 */
using Quanedex.Common;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using QUANEDEX.Olump.Communication.AllMessagesControls;
using QUANEDEX.Olump.DataCommand;
using QUANEDEX.Olump.Properties;
using Eve.Crypt;
using Eve.Exception;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Ribbon;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace QUANEDEX.Olump.DataViews
{
    public class EveDataViewAll : IEveDataView
    {
        /// <summary>
        /// The filter whose view control supplies the grid, the date range and the search text. It
        /// stays null until a menu button is checked or a caller sets it.
        /// </summary>
        private EveDataViewGroupFilter _ActiveFilter;

        /// <summary>
        /// Caption text without a count, used for both menu buttons when their counts are
        /// refreshed.
        /// </summary>
        private string _MenuOutgoingCaption;

        /// <summary>
        /// Everything is enabled here, but send, receive and delete are still checked item by item
        /// in the query methods.
        /// </summary>
        private readonly EveDataViewCapabilities _Capabilities = new EveDataViewCapabilities
        {
            CanSend = true,
            CanReceive = true,
            CanDelete = true
        };

        /// <summary>
        /// View control for the outbox filter; its `xdgData` grid is where record deletion is
        /// handled.
        /// </summary>
        private readonly OutgoingAll _Outgoing = new OutgoingAll();

        /// <summary>
        /// View control for the sent filter; its `cmbRange` and `txtFilter` controls trigger
        /// reloads.
        /// </summary>
        private readonly SentAll _Sent = new SentAll();

        /// <summary>
        /// Holds the outbox filter first and the sent filter second, in the order
        /// `CreateGroupFilters` adds them.
        /// </summary>
        private readonly List<EveDataViewGroupFilter> _GroupFilters = new List<EveDataViewGroupFilter>();

        private RadioButtonTool _MenuOutgoing;

        private RadioButtonTool _MenuSent;

        private RibbonTabItem _RibbonTab;

        /// <summary>
        /// Views that commands are handed to, chosen by procedure code. When this is null, nothing
        /// is delegated: print and transfer details do nothing, and send or receive call
        /// `App.Eve.EveSvSend` directly.
        /// </summary>
        public IEnumerable<IEveDataView> DataViews;

        public EveDataViewAll() : this(null)
        {
        }

        /// <summary>
        /// The steps run in order: remember the ribbon tab, build the filters (which also sets the
        /// button captions from row counts), then subscribe to the view controls' events.
        /// </summary>
        public EveDataViewAll(RibbonTabItem ribbonTab)
        {
            if (ribbonTab != null)
            {
                CreateRibbonTab(ribbonTab);
            }
            CreateGroupFilters();
            AttachToViewControlEvents();
        }

        /// <summary>
        /// Applies only to LSB reports. Reads the `EveSettings` row with the lowest id. Mode None
        /// throws because no certificate is configured. Mode Basic requires a valid Elster
        /// certificate for the current client's sender. Any other mode passes without checks.
        /// </summary>
        internal static void ValidateElsterCert(EveMeldeDaten item)
        {
            using (DbAction dbAction = new DbAction())
            {
                EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel = item.VerfahrensKuerzel;
                if (verfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.LSB)
                {
                    return;
                }
                // Ordering by id makes the choice of settings row predictable when more than one
                // exists.
                ElsterAuthenticationMode mode = dbAction.Session.Query<EveSettings>().OrderBy((EveSettings x) => x.EveSettingsId).FirstOrDefault().Elster.Mode;
                if (mode != ElsterAuthenticationMode.None)
                {
                    if (mode != ElsterAuthenticationMode.Basic)
                    {
                        return;
                    }

                    // The status is checked again after loading, so a certificate that is returned
                    // but not valid still causes the throw below.
                    EveCertStore eveCertStore = CertStoreDatabase.LoadCert(dbAction.Session.Load<Mandant>(DOffice.MandantId).Absender, CertStoreEntryType.Elster, EveCertStoreStatus.Valid);
                    if (eveCertStore != null && eveCertStore.Status == EveCertStoreStatus.Valid)
                    {
                        return;
                    }
                    throw new CertStoreException("Kein gültiges Elster-Zertifikat gefunden.");
                }
                throw new CertStoreException("Elster-Zertifikat nicht hinterlegt.");
            }
        }

        /// <summary>
        /// Requires a valid P12 certificate for the client's sender for every procedure code whose
        /// enum value lies between DUA and ENR inclusive, and for A1. Any other code returns at
        /// once.
        /// </summary>
        internal static void ValidateItsgCert(EveMeldeDaten item)
        {
            using (DbAction dbAction = new DbAction())
            {
                EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel = item.VerfahrensKuerzel;
                // This is a range check on the enum's underlying values, so adding or reordering
                // members between DUA and ENR changes which procedures need the certificate.
                if ((verfahrensKuerzel < EveMeldeDatenVerfahrensKuerzel.DUA || verfahrensKuerzel > EveMeldeDatenVerfahrensKuerzel.ENR) && verfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.A1)
                {
                    return;
                }
                EveCertStore eveCertStore = CertStoreDatabase.LoadCert(dbAction.Session.Load<Mandant>(DOffice.MandantId).Absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);
                if (eveCertStore != null && eveCertStore.Status == EveCertStoreStatus.Valid)
                {
                    return;
                }
                throw new CertStoreException("Kein gültiges ITSG-Zertifikat gefunden.");
            }
        }

        /// <summary>
        /// A filter counts as the outbox if its group id is `grpOutgoing`, or if its group is
        /// `grpShowAll` and its sub-group name is `Postausgang`. Every other filter counts as sent.
        /// </summary>
        private bool IsOutgoing(EveDataViewGroupFilter filter)
        {
            if (!(filter.GroupId == "grpOutgoing"))
            {
                if (filter.GroupId == "grpShowAll")
                {
                    return filter.SubGroupName == "Postausgang";
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the outbox grid gets the deletion handler. The sent view's range combo and optional
        /// search box reload the active filter when they change.
        /// </summary>
        private void AttachToViewControlEvents()
        {
            ((ComboBox)_Sent.FindName("cmbRange")).SelectionChanged += cmbRange_SelectionChanged;
            ((XamDataGrid)_Outgoing.FindName("xdgData")).RecordsDeleting += xdgData_RecordsDeleting;
            TextBox textBox = (TextBox)_Sent.FindName("txtFilter");
            if (textBox != null)
            {
                textBox.TextChanged += txtFilter_TextChanged;
            }
        }

        /// <summary>
        /// Takes over the grid's own delete prompt. Feasibility is checked on the current
        /// selection, where an empty selection counts as everything. After the user confirms, the
        /// records the grid is deleting are removed, and the active filter is reloaded with rows.
        /// </summary>
        private void xdgData_RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            // `GetSelectedItems(true)` treats an empty selection as all rows, so the check covers
            // what a user expects to be deleted.
            IList<object> selectedItems = GetSelectedItems(true).ToList();
            EveDataCommandQueryDeleteInformation queryDeleteInformation = new EveDataCommandQueryDeleteInformation
            {
                DataItems = selectedItems,
                IsOutgoing = IsOutgoing(ActiveFilter)
            };
            // Goes through `QueryDeleteConfirmation`, which fills in `CanDelete` and
            // `QueryMessage`.
            Execute(queryDeleteInformation);
            if (queryDeleteInformation.CanDelete)
            {
                if (MessageBox.Show(Window.GetWindow((DependencyObject)sender), queryDeleteInformation.QueryMessage, Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    // Deletes `e.Records`, the records the grid reports as being deleted, rather
                    // than the list that was checked above.
                    List<EveMeldeDaten> dataItems = (from x in e.Records.Cast<DataRecord>().Select((DataRecord x) => x.DataItem).Cast<EveMeldeDaten>()
                                                     select x).ToList();
                    EveDataCommandDelete dataCommand = new EveDataCommandDelete
                    {
                        DataItems = dataItems
                    };
                    Delete(dataCommand);
                    // A full reload (`false`) that rebinds the grid to the remaining rows and
                    // updates the count on the button.
                    _ActiveFilter.LoadData(_ActiveFilter, false);
                }
                else
                {
                    // Cancelling keeps the rows in the grid when the user answers No or the delete
                    // is refused.
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
            // Turns off the grid's built-in confirmation, because the message box above has
            // already asked.
            e.DisplayPromptMessage = false;
            e.Handled = true;
        }

        /// <summary>
        /// Changing the date range reloads the rows for the active filter.
        /// </summary>
        private void cmbRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _ActiveFilter.LoadData(_ActiveFilter, false);
        }

        /// <summary>
        /// Every keystroke reloads, because the search text is applied in the database query.
        /// </summary>
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            _ActiveFilter.LoadData(_ActiveFilter, false);
        }

        /// <summary>
        /// Builds the two radio buttons and the two filters. Both `LoadData` delegates call the
        /// same instance method, so the filter passed in decides which query is used.
        /// `GetFilterForSender` finds a filter by its button reference.
        /// </summary>
        private void CreateGroupFilters(string groupIdOutgoing, string subGroupNameOutgoing, string groupIdSent, string subGroupNameSent)
        {
            // `_MenuOutgoingCaption` must be set before this line runs, or the button starts
            // without a caption.
            _MenuOutgoing = new RadioButtonTool
            {
                Caption = _MenuOutgoingCaption
            };
            _MenuOutgoing.Checked += _Menu_Checked;
            _MenuSent = new RadioButtonTool
            {
                Caption = "Alles"
            };
            _MenuSent.Checked += _Menu_Checked;
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdOutgoing,
                SubGroupName = subGroupNameOutgoing,
                MenuButton = _MenuOutgoing,
                ViewControl = _Outgoing,
                FilterData = (EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount) => LoadDataOutgoing(query, rowCount),
                LoadData = delegate (EveDataViewGroupFilter dataViewFilter, bool updateCaption)
                {
                    LoadData(dataViewFilter, updateCaption);
                }
            });
            _GroupFilters.Add(new EveDataViewGroupFilter
            {
                GroupId = groupIdSent,
                SubGroupName = subGroupNameSent,
                MenuButton = _MenuSent,
                ViewControl = _Sent,
                FilterData = (EveDataViewGroupFilter dataViewFilter, IQueryable<EveMeldeDaten> query, bool rowCount) => LoadDataSent(query, rowCount),
                LoadData = delegate (EveDataViewGroupFilter dataViewFilter, bool updateCaption)
                {
                    LoadData(dataViewFilter, updateCaption);
                }
            });
        }

        /// <summary>
        /// Sets the caption text, builds the filters, and then runs a count-only load for each one
        /// to fill in the button captions. At this point `ActiveFilter` is null, so neither the
        /// date range nor the search text narrows the counts.
        /// </summary>
        private void CreateGroupFilters()
        {
            _MenuOutgoingCaption = "Alles";
            CreateGroupFilters("grpOutgoing", null, "grpSent", null);
            foreach (EveDataViewGroupFilter groupFilter in _GroupFilters)
            {
                groupFilter.LoadData(groupFilter, true);
            }
        }

        /// <summary>
        /// The outbox holds reports whose shipment is ready (`Bereitgestellt`) or failed
        /// (`Fehlerhaft`), leaving out the ENA and ENR procedures. The `rowCount` flag does not
        /// change the query.
        /// </summary>
        private IQueryable<EveMeldeDaten> LoadDataOutgoing(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return (from x in query
                    where (x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt || x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft) && x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.ENA && x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.ENR
                    select x);
        }

        /// <summary>
        /// The sent list holds every shipment status except ready, failed and `Undefiniert`, with
        /// the same procedure exclusions. A report therefore never appears in both lists.
        /// </summary>
        private IQueryable<EveMeldeDaten> LoadDataSent(IQueryable<EveMeldeDaten> query, bool rowCount)
        {
            return (from x in query
                    where x.DatenSendung.VersandStatus != EveVersandStatus.Bereitgestellt && x.DatenSendung.VersandStatus != EveVersandStatus.Fehlerhaft && x.DatenSendung.VersandStatus != EveVersandStatus.Undefiniert && x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.ENA && x.VerfahrensKuerzel != EveMeldeDatenVerfahrensKuerzel.ENR
                    select x);
        }

        /// <summary>
        /// Matches by reference against each filter's menu button. If the sender belongs to no
        /// filter, it throws `KeyNotFoundException`.
        /// </summary>
        private EveDataViewGroupFilter GetFilterForSender(object sender)
        {
            foreach (EveDataViewGroupFilter groupFilter in _GroupFilters)
            {
                if (groupFilter.MenuButton == sender)
                {
                    return groupFilter;
                }
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Only switches the active filter; no rows are reloaded here.
        /// </summary>
        private void _Menu_Checked(object sender, RoutedEventArgs e)
        {
            ActiveFilter = GetFilterForSender(sender);
        }

        private void CreateRibbonTab(RibbonTabItem ribbonTab)
        {
            _RibbonTab = ribbonTab;
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of one of these commands is not
        /// matched and ends in `NotSupportedException`. A load command reloads the active filter's
        /// rows.
        /// </summary>
        public void Execute(IEveDataCommand command)
        {
            if (command.GetType() == typeof(EveDataCommandLoadData))
            {
                ActiveFilter.LoadData(ActiveFilter, false);
            }
            else if (command.GetType() == typeof(EveDataCommandQuerySendInformation))
            {
                EveDataCommandQuerySendInformation queryCommand = (EveDataCommandQuerySendInformation)command;
                QuerySendConfirmation(queryCommand);
            }
            else if (command.GetType() == typeof(EveDataCommandSend))
            {
                EveDataCommandSend sendCommand = (EveDataCommandSend)command;
                Send(sendCommand);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryReceiveInformation))
            {
                EveDataCommandQueryReceiveInformation queryCommand2 = (EveDataCommandQueryReceiveInformation)command;
                QueryReceiveConfirmation(queryCommand2);
            }
            else if (command.GetType() == typeof(EveDataCommandReceive))
            {
                EveDataCommandReceive receiveCommand = (EveDataCommandReceive)command;
                Receive(receiveCommand);
            }
            else if (command.GetType() == typeof(EveDataCommandQueryDeleteInformation))
            {
                EveDataCommandQueryDeleteInformation queryCommand3 = (EveDataCommandQueryDeleteInformation)command;
                QueryDeleteConfirmation(queryCommand3);
            }
            else if (command.GetType() == typeof(EveDataCommandDelete))
            {
                EveDataCommandDelete deleteCommand = (EveDataCommandDelete)command;
                Delete(deleteCommand);
            }
            else if (command.GetType() == typeof(EveDataCommandPrint))
            {
                EveDataCommandPrint printCommand = (EveDataCommandPrint)command;
                Print(printCommand);
            }
            else
            {
                if (!(command.GetType() == typeof(EveDataCommandQueryTransferDetails)))
                {
                    throw new NotSupportedException();
                }
                EveDataCommandQueryTransferDetails queryCommand4 = (EveDataCommandQueryTransferDetails)command;
                QueryTransferDetails(queryCommand4);
            }
        }

        /// <summary>
        /// Handed to the view that accepts the report's procedure; if no view does, nothing
        /// happens.
        /// </summary>
        private void QueryTransferDetails(EveDataCommandQueryTransferDetails cmd)
        {
            EveMeldeDaten item = (EveMeldeDaten)cmd.DataItem;
            IEveDataView dataViewForMethod = GetDataViewForMethod(item.VerfahrensKuerzel);
            dataViewForMethod?.Execute(cmd);
        }

        private void Print(EveDataCommandPrint cmd)
        {
            EveMeldeDaten item = (EveMeldeDaten)cmd.DataItem;
            IEveDataView dataViewForMethod = GetDataViewForMethod(item.VerfahrensKuerzel);
            dataViewForMethod?.Execute(cmd);
        }

        /// <summary>
        /// Both certificate checks run before any work, and a failure throws `CertStoreException`.
        /// Without a matching view, the report's shipment id goes straight to `App.Eve.EveSvSend`.
        /// </summary>
        private void Receive(EveDataCommandReceive cmd)
        {
            EveMeldeDaten eveMeldeDaten = (EveMeldeDaten)cmd.DataItem;
            ValidateElsterCert(eveMeldeDaten);
            ValidateItsgCert(eveMeldeDaten);
            IEveDataView dataViewForMethod = GetDataViewForMethod(eveMeldeDaten.VerfahrensKuerzel);
            if (dataViewForMethod == null)
            {
                App.Eve.EveSvSend(eveMeldeDaten.DatenSendung.EveDatenSendungId);
            }
            else
            {
                dataViewForMethod.Execute(cmd);
            }
        }

        /// <summary>
        /// Decides whether acknowledgements can be fetched, without asking the other views. It
        /// needs receive capability, the sent list as the active filter, and at least one selected
        /// report with status `Gesendet`. For example, three selected reports that are all
        /// `Fehlerhaft` give `noneSent = true`, so `CanReceive` is false.
        /// </summary>
        private void QueryReceiveConfirmation(EveDataCommandQueryReceiveInformation cmd)
        {
            string text = "Daten";
            // `IsAllSelected(true)` also picks the wording for "all" when nothing is selected.
            string text2 = IsAllSelected(true) ? $"Sind Sie sicher, dass Sie die Bestätigungsmeldungen aller {text} abholen wollen?" : $"Sind Sie sicher, dass Sie die Bestätigungsmeldungen der ausgewählten {text} abholen wollen?";
            string s = $"Abholung der Bestätigungsmeldungen der {text}";
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Blocks.Add(new Paragraph(new Run(s)));
            List<EveMeldeDaten> source = GetSelectedItems(true).Cast<EveMeldeDaten>().ToList();
            bool noneSent = (from x in source
                             where x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet
                             select x).Count() == 0;
            cmd.QueryMessage = text2;
            cmd.CanReceive = (Capabilities.CanReceive && !IsOutgoing(ActiveFilter) && !noneSent && source.Count != 0);
            cmd.InfoText = flowDocument;
        }

        /// <summary>
        /// Removes every item in one session and commits a single transaction after the loop.
        /// </summary>
        private void Delete(EveDataCommandDelete cmd)
        {
            List<EveMeldeDaten> list = (from x in cmd.DataItems
                                        select x).Cast<EveMeldeDaten>().ToList();
            using (DbAction dbAction = new DbAction())
            {
                foreach (EveMeldeDaten item in list)
                {
                    dbAction.Session.Delete(item);
                }
                dbAction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Splits the selection by the view that accepts each report's procedure. Each view checks
        /// only its own part, and one refusal is enough to refuse the whole delete. For example,
        /// with groups for views A and B, if A leaves `CanDelete` true and B sets it false, the
        /// result is false and the loop stops.
        /// </summary>
        private void QueryDeleteConfirmation(EveDataCommandQueryDeleteInformation cmd)
        {
            // This grouping is not materialised, so `GetDataViewForMethod` runs while the foreach
            // enumerates it.
            IEnumerable<IGrouping<IEveDataView, EveMeldeDaten>> enumerable = from x in cmd.DataItems.OfType<EveMeldeDaten>().ToList()
                                                                             group x by GetDataViewForMethod(x.VerfahrensKuerzel);
            bool flag = true;
            IList<object> originalDataItems = cmd.DataItems;
            try
            {
                foreach (IGrouping<IEveDataView, EveMeldeDaten> item in enumerable)
                {
                    IQueryable<EveMeldeDaten> dataItems = item.AsQueryable<EveMeldeDaten>();
                    // `cmd.DataItems` is swapped for each group's items, so each sub-view sees
                    // only its own reports. The `finally` block puts the full list back.
                    cmd.DataItems = dataItems.Cast<object>().ToList();
                    IEveDataView key = item.Key;
                    // Reports that no view accepts are skipped, so they never block the delete.
                    if (item.Key == null)
                    {
                        continue;
                    }
                    // The view's active filter is set to its first filter that returns rows for
                    // these items, and it stays set afterwards. `First` throws if no filter
                    // matches.
                    key.ActiveFilter = (from x in key.GroupFilters
                                        where x.FilterData(x, dataItems, true).Count() != 0
                                        select x).First();
                    key.Execute(cmd);
                    flag = (flag && cmd.CanDelete);
                    if (!flag)
                    {
                        break;
                    }
                }
            }
            finally
            {
                cmd.DataItems = originalDataItems;
            }
            // A value set by the caller wins. Otherwise an empty selection does not count as "all"
            // for this message.
            bool flag2 = cmd.IsAllSelected ?? IsAllSelected(false);
            string text = "Daten";
            // Names the outbox or the sent list in the question, based on the command's
            // `IsOutgoing` flag.
            string text2 = (!cmd.IsOutgoing) ? "der Liste der gesendeten Daten" : "dem Postausgang";
            string text3 = flag2 ? string.Format("Sind Sie sicher, dass Sie alle {0} aus {1} löschen wollen?", text, text2) : string.Format("Sind Sie sicher, dass Sie die ausgewählten {0} aus {1} löschen wollen?", text, text2);
            string s = string.Format("Löschen der {0}", text);
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Blocks.Add(new Paragraph(new Run(s)));
            cmd.QueryMessage = text3;
            // Replaces whatever the sub-views last wrote with the combined result.
            cmd.CanDelete = flag;
            cmd.InfoText = flowDocument;
        }

        /// <summary>
        /// Checks certificates in the reverse order from `Receive`, so when both are missing, the
        /// ITSG error is reported first.
        /// </summary>
        private void Send(EveDataCommandSend cmd)
        {
            EveMeldeDaten eveMeldeDaten = (EveMeldeDaten)cmd.DataItem;
            ValidateItsgCert(eveMeldeDaten);
            ValidateElsterCert(eveMeldeDaten);
            IEveDataView dataViewForMethod = GetDataViewForMethod(eveMeldeDaten.VerfahrensKuerzel);
            if (dataViewForMethod == null)
            {
                App.Eve.EveSvSend(eveMeldeDaten.DatenSendung.EveDatenSendungId);
            }
            else
            {
                dataViewForMethod.Execute(cmd);
            }
        }

        /// <summary>
        /// Works like the delete check, but any failed (`Fehlerhaft`) report in a group that a view
        /// accepts blocks sending before that view is asked. The final result also needs this
        /// view's send capability.
        /// </summary>
        private void QuerySendConfirmation(EveDataCommandQuerySendInformation cmd)
        {
            // Materialised with `ToList`, so `GetDataViewForMethod` runs once per report before
            // the loop starts.
            IEnumerable<IGrouping<IEveDataView, EveMeldeDaten>> enumerable = (from x in cmd.DataItems.OfType<EveMeldeDaten>().ToList()
                                                                              group x by GetDataViewForMethod(x.VerfahrensKuerzel)).ToList();
            bool flag = true;
            IList<object> originalDataItems = cmd.DataItems;
            try
            {
                foreach (IGrouping<IEveDataView, EveMeldeDaten> item in enumerable)
                {
                    // Reports that no view accepts skip both the failed-status check and the
                    // view's own check.
                    if (item.Key == null)
                    {
                        continue;
                    }
                    IQueryable<EveMeldeDaten> dataItems = item.AsQueryable<EveMeldeDaten>();
                    cmd.DataItems = dataItems.Cast<object>().ToList();
                    if (cmd.DataItems.OfType<EveMeldeDaten>().Where((EveMeldeDaten x) => x.DatenSendung.VersandStatus == EveVersandStatus.Fehlerhaft).Count() != 0)
                    {
                        flag = false;
                    }
                    if (!flag)
                    {
                        break;
                    }
                    IEveDataView key = item.Key;
                    // Filters without a `FilterData` delegate are skipped. The chosen filter stays
                    // active on the sub-view.
                    key.ActiveFilter = (from x in key.GroupFilters
                                        where x.FilterData != null && x.FilterData(x, dataItems, true).Any()
                                        select x).First();
                    key.Execute(cmd);
                    flag = (flag && cmd.CanSend);
                    if (!flag)
                    {
                        break;
                    }
                }
            }
            finally
            {
                cmd.DataItems = originalDataItems;
            }
            // Here an empty selection counts as "all" for the wording.
            bool flag2 = cmd.IsAllSelected ?? IsAllSelected(true);
            string s = "Daten";
            string text = flag2 ? $"Sind Sie sicher, dass Sie alle {s} aus dem Postausgang versenden wollen?" : $"Sind Sie sicher, dass Sie die ausgewählten {s} aus dem Postausgang versenden wollen?";
            string s2 = $"Versand der {s}";
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Blocks.Add(new Paragraph(new Run(s2)));
            cmd.QueryMessage = text;
            cmd.CanSend = (flag && Capabilities.CanSend);
            cmd.InfoText = flowDocument;
        }

        /// <summary>
        /// With `updateCaptionOnly` false, it loads the rows, binds them to the active grid, and
        /// counts them: every row for the outbox, only `Gesendet` rows for the sent list. With
        /// true, it runs a database count under the same rules. In both cases the date range and
        /// search text come from the active filter, even when another filter's caption is
        /// refreshed.
        /// </summary>
        private void LoadData(EveDataViewGroupFilter dataViewFilter, bool updateCaptionOnly)
        {
            using (DbAction dbAction = new DbAction())
            {
                IQueryable<EveMeldeDaten> query = dbAction.Session.Query<EveMeldeDaten>();
                // The view filters come first, so the caption count matches what the grid would
                // show for the current range and search text.
                query = ApplyViewFilters(query);
                int count;
                if (!updateCaptionOnly)
                {
                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
                    // Eager-fetches the shipment and its SV numbers in the same query, so the grid
                    // does not load them lazily.
                    query = query.Fetch((EveMeldeDaten x) => x.DatenSendung).ThenFetch((EveDatenSendung x) => x.SvNummern);
                    List<EveMeldeDaten> list = query.ToList();
                    // Binds to `ActiveGrid`, which belongs to `ActiveFilter` and may differ from
                    // `dataViewFilter`.
                    ActiveGrid.DataContext = list;
                    count = list.Count;
                    if (!IsOutgoing(dataViewFilter))
                    {
                        count = (from x in list
                                 where x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet
                                 select x).Count();
                    }
                }
                else
                {
                    if (!IsOutgoing(dataViewFilter))
                    {
                        // Limits the sent count to `Gesendet` in SQL, matching the in-memory count
                        // used by the full load.
                        query = (from x in query
                                 where x.DatenSendung.VersandStatus == EveVersandStatus.Gesendet
                                 select x);
                    }
                    query = dataViewFilter.FilterData(dataViewFilter, query, updateCaptionOnly);
                    count = query.Count();
                }
                UpdateButtonDescriptions(count, dataViewFilter.MenuButton, _MenuOutgoingCaption);
            }
        }

        /// <summary>
        /// Adds the active view's date range and search text to the query; with no active filter
        /// the query is returned unchanged. The cutoffs start at midnight of today, one month back
        /// or three months back, and are exclusive. For example, a `last1` query run any time on
        /// the 20th keeps rows created after midnight at the start of the 20th of the previous
        /// month. `AddMonths` moves end-of-month days back to the last valid day. Any other tag
        /// adds no date limit.
        /// </summary>
        private IQueryable<EveMeldeDaten> ApplyViewFilters(IQueryable<EveMeldeDaten> query)
        {
            if (ActiveFilter == null)
            {
                return query;
            }
            DateTime today = DateTime.Now;
            if (ActiveFilter.ViewControl.FindName("cmbRange") is ComboBox comboBox)
            {
                // Relies on the selected item being a `ComboBoxItem` whose `Tag` is a string.
                string text = (string)((ComboBoxItem)comboBox.SelectedItem).Tag;
                if (!(text == "last3"))
                {
                    if (text == "last1")
                    {
                        DateTime startDate2 = today.Date.AddMonths(-1);
                        query = (from x in query
                                 where x.ErstellDatum > startDate2
                                 select x);
                    }
                    else if (text == "today")
                    {
                        DateTime startDate = today.Date;
                        query = (from x in query
                                 where x.ErstellDatum > startDate
                                 select x);
                    }
                }
                else
                {
                    DateTime startDate3 = today.Date.AddMonths(-3);
                    query = (from x in query
                             where x.ErstellDatum > startDate3
                             select x);
                }
            }
            // An empty search text adds nothing. Otherwise a row matches if the text occurs in any
            // of the file number, file name, recipient name or recipient BN.
            if (ActiveFilter.ViewControl.FindName("txtFilter") is TextBox textBox && !string.IsNullOrEmpty(textBox.Text))
            {
                query = (from x in query
                         where x.DateiNummer.Contains(textBox.Text) || x.DateiName.Contains(textBox.Text) || x.EmpfaengerName.Contains(textBox.Text) || x.EmpfaengerBN.Contains(textBox.Text)
                         select x);
            }
            return query;
        }

        /// <summary>
        /// A count of zero shows the bare text. For example, "Alles" with a count of 5 becomes
        /// "Alles (5)".
        /// </summary>
        private void UpdateButtonDescriptions(int count, RadioButtonTool menuButton, string menuButtonText)
        {
            if (count != 0)
            {
                menuButton.Caption = string.Format("{0} ({1})", menuButtonText, count);
            }
            else
            {
                menuButton.Caption = menuButtonText;
            }
        }

        /// <summary>
        /// Always returns null, even when a tab was passed to the constructor.
        /// </summary>
        public RibbonTabItem GetRibbonTab()
        {
            return null;
        }

        public IEnumerable<EveDataViewGroupFilter> GroupFilters => _GroupFilters;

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
        /// The `xdgData` grid inside the active filter's view control, or null when no filter is
        /// active.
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
        /// True when nothing is selected (no records or cells) and the caller allows that, or when
        /// the number of selected records equals the number of reports in the data source. An empty
        /// data source with no selection therefore returns true even when
        /// `allowNoneSelectedAsAllSelected` is false.
        /// </summary>
        private bool IsAllSelected(bool allowNoneSelectedAsAllSelected)
        {
            if (ActiveGrid == null)
            {
                return false;
            }
            if ((ActiveGrid.SelectedItems.Records.Count == 0 && ActiveGrid.SelectedItems.Cells.Count == 0 && allowNoneSelectedAsAllSelected) || (ActiveGrid.DataSource != null && ActiveGrid.SelectedItems.Records.Count == ActiveGrid.DataSource.OfType<EveMeldeDaten>().Count<EveMeldeDaten>()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty list when there is no grid or data source. When everything counts as
        /// selected, it returns all reports. When only cells are selected, it returns their rows
        /// without duplicates; otherwise it returns the selected records.
        /// </summary>
        public IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected = true)
        {
            List<EveMeldeDaten> list = new List<EveMeldeDaten>();
            if (ActiveGrid == null || ActiveGrid.DataSource == null)
            {
                return list;
            }
            if (IsAllSelected(allowNoneSelectedAsAllSelected))
            {
                list.AddRange(ActiveGrid.DataSource.OfType<EveMeldeDaten>());
            }
            else if (ActiveGrid.SelectedItems.Records.Count == 0 && allowNoneSelectedAsAllSelected)
            {
                list.AddRange((from x in ActiveGrid.SelectedItems.Cells.OfType<Cell>().Select((Cell x) => x.Record).OfType<DataRecord>()
                              select x.DataItem into x
                              select x).OfType<EveMeldeDaten>().Distinct());
            }
            else
            {
                list.AddRange(from x in ActiveGrid.SelectedItems.Records.OfType<DataRecord>()
                              select (EveMeldeDaten)x.DataItem);
            }
            return list;
        }

        /// <summary>
        /// Looks up the named element in the ribbon tab given to the constructor.
        /// </summary>
        public object FindRibbonControl(string name)
        {
            return _RibbonTab.FindName(name);
        }

        public EveDataViewCapabilities Capabilities => _Capabilities;

        /// <summary>
        /// Answers only a deep search. `GetDataViewForMethod` calls each child with `deepSearch`
        /// false, so this view never claims a procedure for itself, and a lookup cannot recurse
        /// through it.
        /// </summary>
        public bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch)
        {
            if (!deepSearch)
            {
                return false;
            }
            return GetDataViewForMethod(verfahren) != null;
        }

        /// <summary>
        /// Returns the first view in `DataViews` that accepts the procedure directly. It returns
        /// null when there is no list or no view matches.
        /// </summary>
        private IEveDataView GetDataViewForMethod(EveMeldeDatenVerfahrensKuerzel verfahren)
        {
            if (DataViews == null)
            {
                return null;
            }
            foreach (IEveDataView dataView in DataViews)
            {
                if (dataView.CanHandle(verfahren, false))
                {
                    return dataView;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns `Normal` for every tab and filter.
        /// </summary>
        public EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter)
        {
            return EveDataViewOutlookGroupBehaviour.Normal;
        }
    }
}
