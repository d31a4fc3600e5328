/*
 * Shows one certificate's validity period and remaining days together with the sender's number and
 * company name. The constructor stores both inputs, binds the window to the certificate info and
 * then fills the text fields. The back button only closes the window.
 */
using System;
using System.Windows;
using Quanedex.Entities;
using Eve.Crypt;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für "CertInfoElster.xaml"
    /// </summary>
    public partial class CertInfoElster : Window
    {
        public CertInfoPoco Information { get; private set; }
        public string Betriebsnummer { get; private set; }
        public AbsenderOnlineversand Absender { get; private set; }

        public CertInfoElster(AbsenderOnlineversand absender, CertInfoPoco certInfo)
        {
            Information = certInfo;
            Absender = absender;
            // A null sender leaves Betriebsnummer and the company name null, so the group header
            // ends right after its label.
            Betriebsnummer = absender != null ? absender.Betriebsnummer : null;

            InitializeComponent();

            DataContext = Information;

            SetData();
        }

        private void SetData()
        {
            var now = DateTime.Now;

            var text = "";
            // TimeSpan.Days truncates, so 2.9 remaining days shows as 2, and a certificate
            // expiring later today shows 0 days while still counted as valid.
            if (Information.EndDatum >= now)
                text = String.Format("Das Zertifikat ist noch {0} Tag(e) gültig.",
                    (Information.EndDatum - now).Days);
            else
                text = "Das Zertifikat ist ungültig.";

            txtValidInfo.Text = String.Format("{0:yyyy-MM-dd} bis {1:yyyy-MM-dd} / {2}",
                 Information.StartDatum,  Information.EndDatum, text);

            grpCert.Header = String.Format("Elster-Zertifikatsdatei für Absender-Betriebsnummer {0}", Betriebsnummer);
            txtCompanyName.Text = Absender != null ? Absender.Name1 : null;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
