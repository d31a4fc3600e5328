namespace Quanedex.Entities
{
    /// <summary>
    /// Das Meldeverfahren einer Meldedatei, einer Rückmeldung oder eines Protokolleintrags.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 11 stimmen mit <c>Eve.MeldeDaten.Archivdruck.VerfahrensKuerzel</c> überein (die beiden Aufzählungen
    /// werden ineinander umgewandelt); die dreistelligen Kürzel werden außerdem aus den Dateinamen gelesen
    /// (<c>Enum.Parse</c>). Die Werte von <see cref="DUA"/> bis <see cref="ENR"/> sind die SV-Verfahren, für die ein
    /// ITSG-Zertifikat nötig ist. Jeder Wert hat einen Namen: aus ihm entstehen die eXTra-Verfahrensnamen, Dateinamen
    /// und Anzeigetexte.
    /// </remarks>
    public enum EveMeldeDatenVerfahrensKuerzel
    {
        /// <summary>Unbekanntes Verfahren.</summary>
        Unknown = 0,

        /// <summary>DEÜV-Meldungen (DSME).</summary>
        DUA = 1,

        /// <summary>Beitragsnachweise.</summary>
        BNA = 2,

        /// <summary>Entgeltersatzleistungen (EEL).</summary>
        EEL = 3,

        /// <summary>Erstattungsanträge nach dem AAG (U1/U2).</summary>
        AAG = 4,

        /// <summary>Beitragserhebung (BEA).</summary>
        BEA = 5,

        /// <summary>ELENA-Entgeltnachweise (Verfahrensmerkmal AGELE).</summary>
        ENA = 6,

        /// <summary>ELENA-Anfragen einer Versicherungsnummer (Verfahrensmerkmal AGENR).</summary>
        ENR = 7,

        /// <summary>Lohnsteuer-Anmeldungen (ELSTER).</summary>
        LSA = 8,

        /// <summary>Lohnsteuerbescheinigungen (ELSTER, Datenart ElsterLohn).</summary>
        LSB = 9,

        /// <summary>Meldungen der Krankenkassen (DSKK, Verfahren SAG).</summary>
        SAG = 10,

        /// <summary>Anfragen einer Versicherungsnummer (DSVV).</summary>
        VSA = 11,

        /// <summary>UV-Lohnnachweise.</summary>
        UV = 12,

        /// <summary>rvBEA (Bescheinigungen elektronisch annehmen, Rentenversicherung).</summary>
        RvBEA = 13,

        /// <summary>Dateikürzel des A1-Antrags (Verfahren <see cref="A1"/>).</summary>
        A101 = 14,

        /// <summary>Dateikürzel der Antwort auf einen A1-Antrag (Verfahren <see cref="ErweiterungA1"/>).</summary>
        A104 = 15,

        /// <summary>Dateikürzel der rvBEA-Registrierung (Verfahren <see cref="RvBEA"/>).</summary>
        A131 = 16,

        /// <summary>Dateikürzel der Antwort auf eine rvBEA-Registrierung (Verfahren <see cref="RvbeaRueckmeldung"/>).</summary>
        A133 = 17,

        /// <summary>A1-Anträge (Entsendung).</summary>
        A1 = 18,

        /// <summary>A1-Bescheinigungen.</summary>
        KBescheinigung = 19,

        /// <summary>Rückmeldungen zu A1-Anträgen (Erweiterung A1).</summary>
        ErweiterungA1 = 20,

        /// <summary>rvBEA-Rückmeldungen.</summary>
        RvbeaRueckmeldung = 25,

        /// <summary>rvBEA-Meldungen ab 2019 (über GKV oder Drittmittler).</summary>
        Rvi2019 = 26,

        /// <summary>Fehlermeldungen der AOK.</summary>
        AOK = 27,

        /// <summary>Fehlermeldungen der BKK.</summary>
        BKK = 28,

        /// <summary>Fehlermeldungen BZD.</summary>
        BZD = 29,

        /// <summary>Fehlermeldungen EEX.</summary>
        EEX = 30,

        /// <summary>Fehlermeldungen EFT.</summary>
        EFT = 31,

        /// <summary>Fehlermeldungen der GKV.</summary>
        GKV = 32,

        /// <summary>Meldungen der GKV.</summary>
        GKVMELD = 33,

        /// <summary>Fehlermeldungen der IKK.</summary>
        IKK = 34,

        /// <summary>Fehlermeldungen IMS.</summary>
        IMS = 35,

        /// <summary>Fehlermeldungen der KKH.</summary>
        KKH = 36,

        /// <summary>Fehlermeldungen KRV.</summary>
        KRV = 37,

        /// <summary>Fehlermeldungen KVL.</summary>
        KVL = 38,

        /// <summary>Fehlermeldungen der PKV.</summary>
        PKV = 39,

        /// <summary>Fehlermeldungen PMD.</summary>
        PMD = 40,

        /// <summary>AAG-Rückmeldungen der Krankenkassen (Datensätze DSRA, IXVALIO).</summary>
        SvSofortmeldungRueckmeldung = 41,

        /// <summary>AAG-Erstattungen über eXTra.</summary>
        Aaeg = 42,

        /// <summary>DEÜV-Stornomeldungen.</summary>
        Storno = 43,

        /// <summary>DEÜV-Korrekturmeldungen.</summary>
        Korr = 44,

        /// <summary>DEÜV-Unterbrechungsmeldungen.</summary>
        Uub = 45,

        /// <summary>Insolvenzgeld-Meldungen.</summary>
        Insolv = 46,

        /// <summary>UV-Stammdatendienst, Verfahrensmerkmal UNUVS.</summary>
        UVRV = 47,

        /// <summary>UV-Stammdatendienst, Verfahrensmerkmal UVTUN.</summary>
        UVSD = 48,

        /// <summary>UV-Stammdaten (UVS) vom GKV-Kommunikationsserver.</summary>
        GkvKomServerUvsStammdaten = 49,

        /// <summary>UV-Unternehmensstammdaten (UVU) vom GKV-Kommunikationsserver.</summary>
        GkvKomServerUvuStammdaten = 50,

        /// <summary>Meldungen, die nach der Dateinummer geordnet zuletzt versandt werden (Art 1).</summary>
        Av1 = 51,

        /// <summary>Meldungen, die nach der Dateinummer geordnet zuletzt versandt werden (Art 2).</summary>
        Av2 = 52,

        /// <summary>DEÜV-Meldungen der Krankenkassen (DSKO-Verfahren DEUEV).</summary>
        DEUEV = 53,

        /// <summary>Statusfeststellung.</summary>
        STATUSV = 54,

        /// <summary>Bearbeitungshinweise (Rückmeldung zu einer Abholung).</summary>
        BEH = 55,

        /// <summary>Rückmeldungen DBBM.</summary>
        DBBM = 56,

        /// <summary>Rückmeldungen zu DS-Meldungen.</summary>
        DSMeldung = 57,

        /// <summary>Rückmeldungen zu SV-Meldungen.</summary>
        SVMeldung = 58,

        /// <summary>Rückmeldungen zu DB-Meldungen.</summary>
        DBMeldung = 59,

        /// <summary>Rückmeldungen zu AL-Meldungen.</summary>
        ALMeldung = 60,

        /// <summary>Rückmeldungen zu GL4-Meldungen.</summary>
        GL4Meldung = 61,

        /// <summary>KSV: Beitragsnachweis einzeln/kompakt.</summary>
        KSV_Beitragsnachweis_Einzeln_Kompakt = 62,

        /// <summary>KSV: DEÜV-Sofortmeldung.</summary>
        KSV_DEUEV_Sofortmeldung = 63,

        /// <summary>KSV: DEÜV-Entgeltabrechnung.</summary>
        KSV_DEUEV_Entgeltabrech = 64,

        /// <summary>KSV: DEÜV-Bescheinigung.</summary>
        KSV_DEUEV_Bescheinigung = 65,

        /// <summary>KSV: DEÜV-Unfallmeldung.</summary>
        KSV_DEUEV_Unfallmeldung = 66,

        /// <summary>KSV: DEÜV-Arbeitnehmermeldung.</summary>
        KSV_DEUEV_Arbeitnehmer = 67,

        /// <summary>Abholung: SV-Rückmeldungen der Steuerung.</summary>
        SvNachSt = 68,

        /// <summary>Abholung: SV-Rückmeldungen der DSRV.</summary>
        SvNachDsrv = 69,

        /// <summary>Abholung: SV-Rückmeldungen der KBS.</summary>
        SvNachKbs = 70,

        /// <summary>Abholung: DEÜV-Rückmeldungen.</summary>
        SvNachDueev = 71,

        /// <summary>Abholung: Antworten der DSRV (Rentenversicherung).</summary>
        DSrvRvAntwort = 72,

        /// <summary>Abholung: BEA-Antworten der KSV/KV.</summary>
        KsvKvBeaAntwort = 73,

        /// <summary>Abholung: BEA-Antworten.</summary>
        BeaAntwort = 74,

        /// <summary>Abholung: UV-Benachrichtigungen.</summary>
        UvBenachrichtigung = 75,

        /// <summary>Abholung: rvBEA-Rückmeldungen der KBS.</summary>
        DRvNachKbs = 76,

        /// <summary>Abholung: rvBEA-Rückmeldungen der DSRV.</summary>
        DRvNachDsrv = 77,

        /// <summary>Abholung: Rückmeldungen der KSV/KV an die KBS.</summary>
        KsvKvNachKbs = 78,
    }
}
