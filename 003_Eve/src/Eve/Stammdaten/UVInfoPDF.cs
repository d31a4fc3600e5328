/*
 * Provides a fixed, in-code lookup of accident insurance carriers keyed by their eight-character
 * Betriebsnummer. Each entry records whether the carrier takes part in the electronic wage-report
 * procedure. UVInfoPDF builds the table lazily on the first lookup and answers through its string
 * indexer, returning null for numbers not in the table. UnfallversicherungstraegerInfo is the
 * immutable record stored for each entry. Agricultural carriers and fire-brigade accident funds
 * are listed with the flag false, and every other entry with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eve.Stammdaten
{
    /// <summary>
    /// All three properties are get-only and set once in the constructor, so a table entry never
    /// changes after it is built.
    /// </summary>
    public class UnfallversicherungstraegerInfo
    {
        /// <summary>
        /// The arguments are stored as given, with no check of format, length or null.
        /// </summary>
        public UnfallversicherungstraegerInfo(string bnr, string name, bool lohnnachweis)
        {
            Betriebsnummer = bnr;
            Name = name;
            ElektronischesLohnnachweisverfahren = lohnnachweis;
        }

        /// <summary>
        /// Serves as the dictionary key in UVInfoPDF and is compared as an exact string. Leading
        /// zeros therefore matter, and '1064065' does not find '01064065'.
        /// </summary>
        public string Betriebsnummer { get; }
        /// <summary>
        /// Not a key: several entries share the same name under different Betriebsnummern.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Auskunft, ob diese Unfallkasse am elektronischen Lohnnachweisverfahren teilnimmt.
        /// </summary>
        public bool ElektronischesLohnnachweisverfahren { get; }
    }

    /// <summary>
    /// Die ISiPD in der vorliegenden Version (2180001.013) enthält noch nicht alle für die DEÜV erforderlichen Betriebsnummern . Die nachfolgende Liste enthält die für den Elektronischen Lohnnachweis aktuell zugelassenen Unfallkassen und Berufsgenossenschaften. 
    /// </summary>
    public class UVInfoPDF : IUnfallversicherungstraeger
    {
        /// <summary>
        /// Returns the entry whose Betriebsnummer matches exactly, or null when none does, so
        /// callers get null rather than KeyNotFoundException. A null argument throws
        /// ArgumentNullException from the dictionary lookup.
        /// </summary>
        public UnfallversicherungstraegerInfo this[string betriebsnummer]
        {
            get
            {
                UnfallversicherungstraegerInfo info;
                // Reading Value builds the table on the first call, and later calls reuse the same
                // dictionary.
                if (_uvInfos.Value.TryGetValue(betriebsnummer, out info))
                {
                    return info;
                }
                // Unknown numbers end here, including ones with extra spaces or missing leading
                // zeros.
                return null;
            }
        }

        /// <summary>
        /// In its default mode, Lazy runs this factory once even when several threads make the
        /// first access at the same time. ToDictionary throws ArgumentException on a repeated
        /// Betriebsnummer, so each number may appear only once in the list. That exception would
        /// surface on the first indexer call, and Lazy caches it for every later call too.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, UnfallversicherungstraegerInfo>> _uvInfos = new Lazy<IReadOnlyDictionary<string, UnfallversicherungstraegerInfo>>(() =>
            new[]
            {
                new UnfallversicherungstraegerInfo("01064065", "Unfallkasse Sachsen", true),
                new UnfallversicherungstraegerInfo("01681222", "Unfallkasse Mecklenburg-Vorpommern", true),
                new UnfallversicherungstraegerInfo("02379637", "Unfallkasse und Feuerwehrunfallkasse Brandenburg", true),
                new UnfallversicherungstraegerInfo("03701377", "Unfallkasse Sachsen-Anhalt", true),
                new UnfallversicherungstraegerInfo("07235792", "Unfallkasse Thüringen", true),
                new UnfallversicherungstraegerInfo("14066582", "Berufsgenossenschaft der Bauwirtschaft", true),
                new UnfallversicherungstraegerInfo("15141364", "Berufsgenossenschaft Verkehrswirtschaft Post-Logistik Telekommunikation Sparte Fahrzeughaltungen", true),
                new UnfallversicherungstraegerInfo("15186676", "Berufsgenossenschaft für Gesundheitsdienst und Wohlfahrtspflege", true),
                new UnfallversicherungstraegerInfo("15250094", "Verwaltungs-Berufsgenossenschaft", true),
                new UnfallversicherungstraegerInfo("16716004", "Unfallkasse Nord", true),
                new UnfallversicherungstraegerInfo("18477668", "Kommunale Unfallversicherung Bayern (ehemals Unfallkasse München)", true),
                new UnfallversicherungstraegerInfo("18484827", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche Papierherstellung und Ausrüstung", true),
                new UnfallversicherungstraegerInfo("18484877", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche Zucker", true),
                new UnfallversicherungstraegerInfo("18626026", "Landesunfallkasse Niedersachsen", true),
                new UnfallversicherungstraegerInfo("20345417", "Unfallkasse Freie Hansestadt Bremen", true),
                new UnfallversicherungstraegerInfo("21204943", "Braunschweigischer Gemeindeunfallversicherungsverband", true),
                new UnfallversicherungstraegerInfo("26125562", "Gemeinde-Unfallversicherungsverband Oldenburg", true),
                new UnfallversicherungstraegerInfo("28143238", "Unfallversicherung Bund und Bahn – Bereich Bund", true),
                new UnfallversicherungstraegerInfo("29029801", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche Baustoffe – Steine – Erden", true),
                new UnfallversicherungstraegerInfo("29086457", "Gemeinde-Unfallversicherungsverband Hannover", true),
                new UnfallversicherungstraegerInfo("31608112", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche Bergbau", true),
                new UnfallversicherungstraegerInfo("32064004", "Berufsgenossenschaft Handel und Warenlogistik ", true),
                new UnfallversicherungstraegerInfo("34239086", "Unfallkasse Nordrhein-Westfalen", true),
                new UnfallversicherungstraegerInfo("37916971", "Berufsgenossenschaft Energie Textil Elektro Medienerzeugnisse", true),
                new UnfallversicherungstraegerInfo("44861264", "Unfallkasse Hessen", true),
                new UnfallversicherungstraegerInfo("49005902", "Unfallversicherung Bund und Bahn – Bereich Bahn", true),
                new UnfallversicherungstraegerInfo("52717470", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche Lederindustrie", true),
                new UnfallversicherungstraegerInfo("52738475", "Berufsgenossenschaft Nahrungsmittel und Gastgewerbe (ehemals Fleischerei-Berufsgenossenschaft)", true),
                new UnfallversicherungstraegerInfo("52742028", "Berufsgenossenschaft Holz und Metall", true),
                new UnfallversicherungstraegerInfo("53149588", "Unfallkasse Rheinland-Pfalz", true),
                new UnfallversicherungstraegerInfo("55423519", "Unfallkasse Saarland", true),
                new UnfallversicherungstraegerInfo("61635458", "Berufsgenossenschaft Rohstoffe und chemische Industrie Branche chemische Industrie", true),
                new UnfallversicherungstraegerInfo("63800761", "Berufsgenossenschaft Nahrungsmittel und Gastgewerbe", true),
                new UnfallversicherungstraegerInfo("66337061", "Berufsgenossenschaft Verkehrswirtschaft Post-Logistik Telekommunikation Sparte Post und Telekom", true),
                new UnfallversicherungstraegerInfo("67334480", "Unfallkasse Baden-Württemberg", true),
                new UnfallversicherungstraegerInfo("87661207", "Kommunale Unfallversicherung Bayern (ehemals Bayerischer Gemeindeunfallversicherungsverband)", true),
                new UnfallversicherungstraegerInfo("88270171", "Bayerische Landesunfallkasse", true),
                new UnfallversicherungstraegerInfo("90276713", "Unfallkasse Berlin", true),
                new UnfallversicherungstraegerInfo("99011352", "Berufsgenossenschaft Verkehrswirtschaft Post-Logistik Telekommunikation Sparte Seeschifffahrt", true),
                // für landwirtschaftliche Unfallkassen gibt es keine Lohnnachweise
                new UnfallversicherungstraegerInfo("08270878", "SVLFG, LBG, Standort Hoppegarten", false),
                new UnfallversicherungstraegerInfo("13174962", "SVLFG, LBG, Standort Kiel", false),
                new UnfallversicherungstraegerInfo("29139336", "SVLFG, LBG, Standort Hannover", false),
                new UnfallversicherungstraegerInfo("39892693", "SVLFG, LBG, Standort Münster", false),
                new UnfallversicherungstraegerInfo("47009510", "SVLFG, LBG, Standort Kassel (ehemals Gartenbau-BG)", false),
                new UnfallversicherungstraegerInfo("47042806", "SVLFG, LBG, Standort Darmstadt", false),
                new UnfallversicherungstraegerInfo("67545123", "SVLFG, LBG, Standort Stuttgart", false),
                new UnfallversicherungstraegerInfo("72305544", "SVLFG, LBG, Standort Bayreuth", false),
                new UnfallversicherungstraegerInfo("87108525", "SVLFG, LBG, Standort Landshut", false),
                new UnfallversicherungstraegerInfo("01627953", "Hanseatische Feuerwehr-Unfallkasse Nord", false),
                new UnfallversicherungstraegerInfo("09322747", "Feuerwehr-Unfallkasse Mitte", false),
                new UnfallversicherungstraegerInfo("13385729", "Hanseatische Feuerwehr-Unfallkasse Nord", false),
                new UnfallversicherungstraegerInfo("18645029", "Hanseatische Feuerwehr-Unfallkasse Nord", false),
                new UnfallversicherungstraegerInfo("29214533", "Feuerwehr-Unfallkasse Niedersachsen", false),
                new UnfallversicherungstraegerInfo("98705576", "Feuerwehr-Unfallkasse Mitte", false)
            }.ToDictionary(x => x.Betriebsnummer));
    }
}
