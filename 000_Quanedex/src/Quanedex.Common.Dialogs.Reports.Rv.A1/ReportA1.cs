using System;
using System.Collections.Generic;
using System.IO;
using FastReport;
using NHibernate;
using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.Common.Dialogs.Reports.Rv.A1
{
    /// <summary>
    /// Der Ausdruck eines A1-Antrags (rvBEA) mit dem Bericht <c>Data/Reports/RV/A1.frx</c> neben dem Programm.
    /// </summary>
    public static class ReportA1
    {
        /// <summary>
        /// Gibt dem Bericht den Vorlaufsatz des Antrags ("Vorlaufsatz"), seine Fachdaten ("Fachdaten"), die Meldung
        /// ("Record") und ihren Absender ("Absender"), lädt ihn und bereitet ihn vor; ein noch nicht versandter Antrag wird
        /// als vorläufig gekennzeichnet.
        /// </summary>
        public static void OnLoadReportData(ISession session, Report report, EveMeldeDaten meldeDaten, bool outgoing)
        {
            var record = session.Get<EveMeldeDaten>(meldeDaten.Id);
            var antrag = Payload.GetFactory(Payload.GetInfo(record.Daten)).FromXml(record.Daten);
            report.RegisterData(new List<IVorlaufsatz> { antrag.Vorlaufsatz }, "Vorlaufsatz");
            report.RegisterData(antrag.Fachdaten, "Fachdaten");
            report.RegisterData(new List<EveMeldeDaten> { record }, "Record");
            report.RegisterData(new List<AbsenderOnlineversand> { record.Mandant.Absender }, "Absender");

            report.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Reports", "RV", "A1.frx"));
            foreach (var page in report.Pages)
            {
                page.Watermark.Enabled = outgoing;
                page.Watermark.Text = "VORLÄUFIG";
            }

            report.Prepare(true);
        }
    }
}
