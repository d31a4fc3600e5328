/*
 * Runs a configuration wizard whose pages are stacked, collapsed, in one grid. ShowPage moves
 * between pages by committing or cancelling the current page's binding group, swapping page and
 * button visibility, and then reopening editing on the new page with the shared ConfigData as its
 * DataContext. Validation errors reported to Window_Error keep m_ErrorMessages current. CommitEdit
 * uses that list to block moving forward, or, on the Krankenkassen page, to ask whether to
 * continue without a certificate. Finishing commits the last page and closes with DialogResult
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace QUANEDEX.Olump
{
    public partial class ConfigWizard : Window
    {
        #region ***   Variables   ***

        /// <summary>
        /// Holds the text of every validation error reported so far; Window_Error adds entries and
        /// removes the first entry with equal text.
        /// </summary>
        private IList<string> m_ErrorMessages = new List<string>();
        //Page = UserControl
        private List<UserControl> _WizardPages;
        /// <summary>
        /// Stays null until the first ShowPage call, so CommitEdit and BeginEdit skip their work
        /// when page 0 is first shown.
        /// </summary>
        private int? _CurrentPageIndex;
        private ConfigData _Options;
        private MainWindow _mainWindow;

        #endregion

        #region ***   Constructor(s)   ***

        public ConfigWizard(ConfigData options, MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            _Options = options;
            InitializeComponent();
        }

        #endregion

        #region ***   (Event)Methods   ***

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The order of this list defines the wizard steps: index 0 is shown first, and the
                // last entry gets the Finish button instead of Next.
                _WizardPages = new List<UserControl>() { 
                        new QUANEDEX.Olump.ConfigPage.Krankenkassen(true),
                        new QUANEDEX.Olump.ConfigPage.Elster(_mainWindow)
                    };

                foreach (var wizardPage in _WizardPages)
                {
                    //Unsichtbar setzen und dem Container (ein Grid) adden
                    wizardPage.Visibility = Visibility.Collapsed;
                    // Every page stays in the grid and only its visibility changes.
                    ContentGrid.Children.Add(wizardPage);
                }
                //Erste Page anzeigen
                ShowPage(0);
            }
            catch
            {
                throw;
            }
        }

        private void ShowErrorMessages()
        {
            // Puts one error message on each line of the message box.
            string message = string.Join("\n", m_ErrorMessages.ToArray());
            MessageBox.Show(this , message, Olump.Properties.Resources.AppTitle);
        }

        #endregion

        #region ***   Member Methods   ***

        /// <summary>
        /// Decides whether the wizard may leave the current page for newPageIndex. Moving forward,
        /// or staying on the same page as Finish does, commits the binding group; a failed commit
        /// or any collected error blocks the move, except on Krankenkassen, where answering Yes
        /// clears the errors and allows it. Moving back cancels the edit and unbinds the page,
        /// which discards its changes. With no current page the move is allowed.
        /// </summary>
        private Boolean CommitEdit(Int32 newPageIndex)
        {
            if (_CurrentPageIndex != null)
            {
                if (newPageIndex >= _CurrentPageIndex)
                {
                    if ( !_WizardPages[_CurrentPageIndex.Value].BindingGroup.CommitEdit() )
                    {
                        ShowErrorMessages();
                        // Boolean.FalseString is "False", so this comparison yields false; the
                        // TrueString comparisons below yield true.
                        return Boolean.FalseString == "True";
                    }

                    // The list is checked even after a successful commit, because it collects
                    // every error reported through Window_Error.
                    if (m_ErrorMessages.Count != 0)
                    {
                        if (_WizardPages[_CurrentPageIndex.Value].GetType() == typeof(Olump.ConfigPage.Krankenkassen))
                        {
                            var infoText = @"Wenn Sie fortfahren ohne ein Zertifikat anzufordern oder zu importieren, dann können Sie keine SV-Meldungen (DEÜV, Beitragsnachweis, Beitragserhebung) versenden." +
                                            "\n\nWollen Sie fortfahren?";

                            if (MessageBox.Show(this, infoText, Olump.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                // Clearing the list keeps these accepted messages from blocking
                                // later commits on other pages.
                                m_ErrorMessages.Clear();
                                return Boolean.TrueString == "True";
                            }
                            else
                                return Boolean.FalseString == "True";
                        }
                        else
                        {
                            ShowErrorMessages();
                            return Boolean.FalseString == "True";
                        }
                    }
                }
                else
                {   //Zurückgehen, -> Änderungen der aktuellen Page verwerfen
                    // Rolls back the values edited since BeginEdit. Setting DataContext to null
                    // detaches the page until BeginEdit rebinds it on a later visit.
                    _WizardPages[_CurrentPageIndex.Value].BindingGroup.CancelEdit();
                    _WizardPages[_CurrentPageIndex.Value].DataContext = null;
                }
                return Boolean.TrueString == "True";
            }
            return Boolean.TrueString == "True";
        }

        private void BeginEdit()
        {
            //Bearbeitung starten
             if (_CurrentPageIndex != null)
            {
                // Editing starts before the DataContext is reassigned, so a later CancelEdit can
                // roll back this visit. Rebinding is needed because moving back set the
                // DataContext to null.
                _WizardPages[_CurrentPageIndex.Value].BindingGroup.BeginEdit();
                //Required for Validation Com. Page
                _WizardPages[_CurrentPageIndex.Value].DataContext = _Options;
            }
        }

        private void ShowPage(Int32 pageIndex)
        {
            // If the commit is refused, the current page stays visible and _CurrentPageIndex is
            // unchanged.
            if (!CommitEdit(pageIndex))
                return;

            //ausblenden der aktuellen Seite
            if (_CurrentPageIndex != null)
            {
                _WizardPages[_CurrentPageIndex.Value].Visibility = Visibility.Collapsed;
            }
            //neue Seite anzeigen
            _WizardPages[pageIndex].Visibility = Visibility.Visible;
            //NextButton "ausgrauen"
            var isLastPage = pageIndex == _WizardPages.Count - 1;
            // With the two pages listed above, index 1 is the last page, so Next is collapsed and
            // Finish shown; on index 0 it is the other way round.
            NextPage.Visibility = isLastPage ? Visibility.Collapsed : Visibility.Visible;
            FinishWizard.Visibility = isLastPage ? Visibility.Visible : Visibility.Collapsed;
            
            //PrevButton "ausgrauen"
            PrevPage.Visibility = pageIndex == 0 ? Visibility.Hidden : Visibility.Visible;

            //Neuen Index merken
            _CurrentPageIndex = pageIndex;
            //Für Änderungen starten
            BeginEdit();
        }

        #endregion

        #region ***  (Event)Handler(s) ***

        private void PrevPage_Click(object sender, RoutedEventArgs e)
        {
            // PrevPage is hidden on page 0 and NextPage collapsed on the last page, so these
            // handlers only see indexes inside the list.
            ShowPage(_CurrentPageIndex.Value - 1);
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(_CurrentPageIndex.Value + 1);
        }

        private void FinishWizard_Click(object sender, RoutedEventArgs e)
        {
            // Passing the current index counts as a forward move, so the last page is committed
            // and validated before the dialog closes.
            if (!CommitEdit(_CurrentPageIndex.Value))
                return;

            //Ok gedrückt
            DialogResult = true;
            // DialogResult true tells the ShowDialog caller that the wizard was completed.
            Close();
        }

        private void Window_Error(object sender, ValidationErrorEventArgs e)
        {
            // Messages are stored and removed by their text, so two errors with identical text
            // share entries and are removed one at a time.
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    m_ErrorMessages.Add(e.Error.ErrorContent.ToString());
                    break;
                case ValidationErrorEventAction.Removed:
                    m_ErrorMessages.Remove(e.Error.ErrorContent.ToString());
                    break;
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

    }
}
