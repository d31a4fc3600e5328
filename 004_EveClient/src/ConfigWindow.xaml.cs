/*
 * Edits a ConfigData object in a dialog with one page per section, switched by ribbon radio
 * buttons. The constructor binds the data, builds the pages and starts a BindingGroup edit. When
 * the window closes, the edit is committed only if DialogResult is true and cancelled otherwise,
 * which restores the earlier values. Window_Error tracks current validation errors as message
 * texts. The OK button accepts only when validation passes and no messages remain, except that a
 * lone error can be waived after the user confirms, when the health-insurance page's certificate
 * status field is in error.
 */
using QUANEDEX.Olump.ConfigPage;
using QUANEDEX.Olump.ConfigPage.HealthInsuranceFundCert;
using Eve.Exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow
    {
        internal ConfigData Config { get; private set; }
        private MainWindow MainWindow { get; set; }

        /// <summary>
        /// Holds the ErrorContent text of each active validation error. Window_Error adds and
        /// removes entries, and Remove drops only the first matching text.
        /// </summary>
        private IList<string> m_ErrorMessages = new List<string>();

        /// <summary>
        /// Maps captions to their buttons, so ActivatePage(string) can select a page by caption; a
        /// repeated caption replaces the earlier entry.
        /// </summary>
        private Dictionary<string, Infragistics.Windows.Ribbon.RadioButtonTool> _ConfigPages = new Dictionary<string, Infragistics.Windows.Ribbon.RadioButtonTool>();

        public ConfigWindow(ConfigData configData, MainWindow mainWindow)
        {
            InitializeComponent();
            MainWindow = mainWindow;
            DataContext = Config = configData;
            LoadConfigPages();
            // Starts the edit that the Closed handler below either commits or cancels, depending
            // on DialogResult.
            BindingGroup.BeginEdit();
            Closed += (sender, args) =>
            {
                // Abbruch stellt Daten wieder her
                if (DialogResult == true)
                    BindingGroup.CommitEdit();
                else
                    BindingGroup.CancelEdit();
            };
        }

        private void LoadConfigPages()
        {
            spPageList.Children.Clear();
            // The health-insurance page is created first and becomes the page that is shown
            // initially.
            var config = AddConfigPage("Krankenkassen", new Krankenkassen(false));
            AddConfigPage("Elster", new Elster(MainWindow));
            ActivatePage(config.Key, config.Value);
        }

        private KeyValuePair<Infragistics.Windows.Ribbon.RadioButtonTool, UserControl> AddConfigPage(string caption, UserControl page)
        {
            // Pages start hidden and become visible only while their button is checked.
            page.Visibility = Visibility.Collapsed;
            Infragistics.Windows.Ribbon.RadioButtonTool button = new Infragistics.Windows.Ribbon.RadioButtonTool() { Caption = caption };
            _ConfigPages[caption] = button;
            // Each lambda captures its own page, so every button shows or hides only the page it
            // was created with.
            button.Checked += (sender, e) => ConfigPageButton_Checked(sender, e, page);
            button.Unchecked += (sender, e) => ConfigPageButton_Unchecked(sender, e, page);
            gridPage.Children.Add(page);
            spPageList.Children.Add(button);
            return new KeyValuePair<Infragistics.Windows.Ribbon.RadioButtonTool, UserControl>(button, page);
        }

        private void ConfigPageButton_Unchecked(object sender, RoutedEventArgs e, UserControl page)
        {
            page.Visibility = Visibility.Collapsed;
        }

        private void ConfigPageButton_Checked(object sender, RoutedEventArgs e, UserControl page)
        {
            page.Visibility = Visibility.Visible;
        }

        private void ActivatePage(Infragistics.Windows.Ribbon.RadioButtonTool button, UserControl page)
        {
            button.IsChecked = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Runs the binding group's validation without writing values to the source; the actual
            // commit happens when the window closes.
            bool bindingsSuccessfulUpdated = BindingGroup.ValidateWithoutUpdate();
            string warningsText = null;

            // The waiver is offered only when exactly one message is pending and the certificate
            // status field on the health-insurance page reports an error.
            if (bindingsSuccessfulUpdated && m_ErrorMessages.Count == 1)
            {
                // LoadConfigPages adds exactly one Krankenkassen page, so Single finds it.
                var kkConfigPage = gridPage.Children.OfType<Krankenkassen>().Single();
                if (kkConfigPage != null 
                    && Validation.GetHasError(kkConfigPage.CertStatusInfo))
                {
                    var msg = "Wenn Sie fortfahren ohne ein Zertifikat anzufordern oder zu importieren, " +
                              "dann können Sie keine SV-Meldungen (DEÜV, Beitragsnachweis, Beitragserhebung) versenden.\n\n" +
                              "Wollen Sie fortfahren?";
                    if (MessageBox.Show(this, msg, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                        MessageBoxResult.Yes)
                    {
                        // Clearing the messages lets the acceptance check below pass on this same
                        // click.
                        m_ErrorMessages.Clear();
                    }
                }

            }

            // Daten okay übernehmen
            if (bindingsSuccessfulUpdated && m_ErrorMessages.Count == 0)
            {
                DialogResult = true;
                Close();
            }
            else // Es gibt Fehler
            {
                // The remaining messages are shown one per line.
                warningsText = string.Join("\n", m_ErrorMessages.ToArray());
            }

            if (warningsText != null)
            {
                MessageBox.Show(this, warningsText, Properties.Resources.AppTitle);
            }
        }

        private void Window_Error(object sender, ValidationErrorEventArgs e)
        {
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

        internal void ActivatePage(string pageName)
        {
            // Valid names are the captions given in LoadConfigPages; any other name throws
            // KeyNotFoundException.
            _ConfigPages[pageName].IsChecked = true;
        }
    }
}
