using System;
using System.Xml.Linq;
using Quanedex.RvBea.A1.Abstractions;
using Quanedex.RvBea.Abstractions;
using Quanedex.RvBea.Bea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Ein Datenbaustein aus einfachen Feldern (Vorlaufsatz, Kommunikationsdaten, Steuerungsdaten, ...).
    /// </summary>
    internal sealed class RvBeaDatenbaustein : RvBeaElement, IVorlaufsatz, IKommunikationsdaten, IA1Steuerungsdaten, IA1AngabenArbeitgeber,
        IAnforderungSteuerungsdaten, IEbAnforderungKalendermonat, IFehlercode
    {
        public RvBeaDatenbaustein(XElement element)
            : base(element)
        {
        }

        public string Verfahrensmerkmal => Text();

        public string Absendernummer => Text();

        public string Empfaengernummer => Text();

        public DateTime Datum_Erstellung => Date();

        public string Dateifolgenummer => Text();

        public string Name_Dateiersteller => Text();

        public string Datensatz_ID => Text();

        public string Datensatz_ID_Ursprungsmeldung => Text();

        public string Vsnr => Text();

        public string Azvu => Text();

        public string Bezugs_Id => Text();

        public string Eb_Jahr => Text();

        public string Eb_Monat => Text();

        public string Fehlernummer => Text();

        public string Fehlertext => Text();
    }
}
