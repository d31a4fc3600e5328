// Stand-in for Quanedex.Elster.Eric (EricBearbeitung): a processing of ERiC for one data type and version
// (EricBearbeiteVorgang with plugin initialisation and release).
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Quanedex.Elster.Eric.Bearbeitung
{
    /// <summary>
    /// Bearbeitung für eine Datenart und Version.
    /// </summary>
    public class EricBearbeitung : IDisposable
    {
        private bool _beendet;

        internal EricBearbeitung(string datenartVersion)
        {
            switch (datenartVersion)
            {
                case "ElsterLohn":
                    Verfahren = "ElsterLohn";
                    DatenArt = "LStB";
                    break;
                case "ElsterLohnDaten":
                    Verfahren = "ElsterDatenabholung";
                    DatenArt = "ElsterLohnDaten";
                    break;
                default:
                    if (datenartVersion == null
                        || !datenartVersion.StartsWith("LStA_", StringComparison.Ordinal)
                        || !int.TryParse(datenartVersion.Substring(5), NumberStyles.None, CultureInfo.InvariantCulture, out var jahr)
                        || jahr < 2000)
                    {
                        throw new EricException(EricException.FehlerDatenart, $"Die Datenart {datenartVersion} wird nicht unterstützt.");
                    }
                    Verfahren = "ElsterAnmeldung";
                    DatenArt = "LStA";
                    Jahr = jahr;
                    break;
            }
        }

        /// <summary>
        /// Verfahren im TransferHeader.
        /// </summary>
        internal string Verfahren { get; }

        /// <summary>
        /// Datenart im TransferHeader.
        /// </summary>
        internal string DatenArt { get; }

        /// <summary>
        /// Anmeldungsjahr (nur Lohnsteuer-Anmeldung).
        /// </summary>
        internal int? Jahr { get; }

        /// <summary>
        /// Bereitet den Versand des Dokuments (mit TransferHeader) vor.
        /// </summary>
        /// <param name="xml">Das ELSTER-Dokument.</param>
        /// <param name="verschluesselungsParameter">Zertifikat und PIN (nur für Vorgänge mit Authentifizierung).</param>
        public EricVersand Versand(XDocument xml, EricVerschluesselungsParameter verschluesselungsParameter)
        {
            PruefeAktiv();
            return new EricVersand(this, xml, verschluesselungsParameter);
        }

        /// <summary>
        /// Bereitet die Prüfung des Dokuments vor.
        /// </summary>
        /// <param name="xml">Das ELSTER-Dokument.</param>
        public EricValidierung Validierung(XDocument xml)
        {
            PruefeAktiv();
            return new EricValidierung(this, xml);
        }

        internal void PruefeAktiv()
        {
            if (_beendet)
                throw new ObjectDisposedException(nameof(EricBearbeitung), "Die ERiC-Bearbeitung wurde bereits beendet.");
        }

        public void Dispose()
        {
            _beendet = true;
        }
    }
}
