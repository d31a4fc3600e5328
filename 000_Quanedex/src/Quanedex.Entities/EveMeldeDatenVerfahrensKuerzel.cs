namespace Quanedex.Entities
{
    /// <summary>
    /// Das Meldeverfahren einer Meldedatei, einer Rückmeldung oder eines Protokolleintrags.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 11 stimmen mit <c>Eve.MeldeDaten.Archivdruck.VerfahrensKuerzel</c> überein (die beiden Aufzählungen
    /// werden ineinander umgewandelt); die dreistelligen Kürzel werden außerdem aus den Dateinamen gelesen
    /// (<c>Enum.Parse</c>). Die Werte von <see cref="DUA"/> bis <see cref="ENR"/> sind die SV-Verfahren, für die ein
    /// ITSG-Zertifikat nötig ist (Bereich <see cref="SvAEaoe"/> bis <see cref="NotificationResponse"/>).
    /// Gleichbedeutende Schreibweisen haben denselben Wert.
    /// </remarks>
    public enum EveMeldeDatenVerfahrensKuerzel
    {
        /// <summary>Unbekanntes Verfahren.</summary>
        Unknown = 0,

        /// <summary>Verfahren nicht erkannt (wie <see cref="Unknown"/>).</summary>
        Error = Unknown,

        /// <summary>DEÜV-Meldungen (DSME).</summary>
        DUA = 1,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        de = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        DEU = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        Deuev = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        DeuEv = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        SvDeuev = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        EvdeV = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        Dee = DUA,

        /// <summary>DEÜV-Meldungen (wie <see cref="DUA"/>).</summary>
        Dmeld = DUA,

        /// <summary>DEÜV-Meldungen, Datensatz DSME (wie <see cref="DUA"/>).</summary>
        DSME = DUA,

        /// <summary>DEÜV-Meldungen mit Datensätzen DSBD/DSME (wie <see cref="DUA"/>).</summary>
        DSMEBDME = DUA,

        /// <summary>Erstes SV-Verfahren (wie <see cref="DUA"/>); Beginn des Bereichs der SV-Verfahren.</summary>
        SvAEaoe = DUA,

        /// <summary>Beitragsnachweise.</summary>
        BNA = 2,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        bn = BNA,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        Beitragsnachweis = BNA,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        SvBna = BNA,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        EvBN = BNA,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        Dbn = BNA,

        /// <summary>Beitragsnachweise (wie <see cref="BNA"/>).</summary>
        BEN = BNA,

        /// <summary>Beitragsnachweise, DSKO-Verfahren BWNAC (wie <see cref="BNA"/>).</summary>
        BwNa = BNA,

        /// <summary>Entgeltersatzleistungen (EEL).</summary>
        EEL = 3,

        /// <summary>Entgeltersatzleistungen (wie <see cref="EEL"/>).</summary>
        EvEel = EEL,

        /// <summary>Entgeltersatzleistungen (wie <see cref="EEL"/>).</summary>
        ERS = EEL,

        /// <summary>Entgeltersatzleistungen (wie <see cref="EEL"/>).</summary>
        EErstattung = EEL,

        /// <summary>Erstattungsanträge nach dem AAG (U1/U2).</summary>
        AAG = 4,

        /// <summary>Erstattungsanträge AAG (wie <see cref="AAG"/>).</summary>
        Aag = AAG,

        /// <summary>Erstattungsanträge AAG (wie <see cref="AAG"/>).</summary>
        Aag4 = AAG,

        /// <summary>Erstattungen U1/U2 (wie <see cref="AAG"/>).</summary>
        EvFu = AAG,

        /// <summary>Erstattungsanträge AAG (wie <see cref="AAG"/>).</summary>
        Dea = AAG,

        /// <summary>Beitragserhebung (BEA).</summary>
        BEA = 5,

        /// <summary>Beitragserhebung (wie <see cref="BEA"/>).</summary>
        ib = BEA,

        /// <summary>Beitragserhebung (wie <see cref="BEA"/>).</summary>
        Beitragserhebung = BEA,

        /// <summary>Beitragserhebung (wie <see cref="BEA"/>).</summary>
        Beitragsabruf = BEA,

        /// <summary>Beitragserhebung (wie <see cref="BEA"/>).</summary>
        EvBee = BEA,

        /// <summary>Beitragserhebung (wie <see cref="BEA"/>).</summary>
        DauaB = BEA,

        /// <summary>Beitragserhebung, DSKO-Verfahren BVBEI (wie <see cref="BEA"/>).</summary>
        BvBE = BEA,

        /// <summary>Beitragserhebung, Bericht DSBE (wie <see cref="BEA"/>).</summary>
        Uv = BEA,

        /// <summary>ELENA-Entgeltnachweise (Verfahrensmerkmal AGELE).</summary>
        ENA = 6,

        /// <summary>ELENA-Entgeltnachweise (wie <see cref="ENA"/>).</summary>
        EleA = ENA,

        /// <summary>ELENA-Entgeltnachweise (wie <see cref="ENA"/>).</summary>
        ElenaEntgeltnachweis = ENA,

        /// <summary>ELENA-Entgeltnachweise (wie <see cref="ENA"/>).</summary>
        EgN = ENA,

        /// <summary>ELENA (wie <see cref="ENA"/>).</summary>
        EvElena = ENA,

        /// <summary>ELENA-Meldungen (wie <see cref="ENA"/>); erscheinen nicht in den Listen ausgehender und versandter Meldungen.</summary>
        ANotification = ENA,

        /// <summary>ELENA-Anfragen einer Versicherungsnummer (Verfahrensmerkmal AGENR).</summary>
        ENR = 7,

        /// <summary>ELENA-Anfragen einer Versicherungsnummer (wie <see cref="ENR"/>).</summary>
        EnRn = ENR,

        /// <summary>ELENA-Anfragen einer Versicherungsnummer (wie <see cref="ENR"/>).</summary>
        ElenaVersicherungsnummer = ENR,

        /// <summary>ELENA-Anfragen einer Versicherungsnummer (wie <see cref="ENR"/>).</summary>
        Anfrage_Vers_Nr = ENR,

        /// <summary>ELENA-Rückmeldungen (wie <see cref="ENR"/>); Ende des Bereichs der SV-Verfahren.</summary>
        NotificationResponse = ENR,

        /// <summary>Lohnsteuer-Anmeldungen (ELSTER).</summary>
        LSA = 8,

        /// <summary>Lohnsteuer-Anmeldungen (wie <see cref="LSA"/>).</summary>
        LSTA = LSA,

        /// <summary>Lohnsteuer-Anmeldungen (wie <see cref="LSA"/>).</summary>
        LStA = LSA,

        /// <summary>Lohnsteuer-Anmeldungen (wie <see cref="LSA"/>).</summary>
        EvLSA = LSA,

        /// <summary>Lohnsteuer-Anmeldungen, Dateien "LA..." (wie <see cref="LSA"/>).</summary>
        DELAT = LSA,

        /// <summary>Lohnsteuer-Anmeldungen aus der Importtabelle (wie <see cref="LSA"/>).</summary>
        Saeg = LSA,

        /// <summary>Anmeldungssteuern, Hauptdatensatz (wie <see cref="LSA"/>).</summary>
        AStA_Hauptdatensatz = LSA,

        /// <summary>Lohnsteuerbescheinigungen (ELSTER, Datenart ElsterLohn).</summary>
        LSB = 9,

        /// <summary>Lohnsteuerbescheinigungen (wie <see cref="LSB"/>).</summary>
        LOHN = LSB,

        /// <summary>Lohnsteuerbescheinigungen (wie <see cref="LSB"/>).</summary>
        ElsterLohn = LSB,

        /// <summary>Lohnsteuerbescheinigungen (wie <see cref="LSB"/>).</summary>
        EvLSB = LSB,

        /// <summary>Lohnsteuerbescheinigungen, Dateien "LB..." (wie <see cref="LSB"/>).</summary>
        DELBT = LSB,

        /// <summary>Lohnsteuerbescheinigungen aus der Importtabelle (wie <see cref="LSB"/>).</summary>
        Saeg2017 = LSB,

        /// <summary>Lohnsteuerbescheinigungen, Jahresmeldung (wie <see cref="LSB"/>).</summary>
        LStA_Jahresmeldung = LSB,

        /// <summary>Lohnsteuerbescheinigungen, die nur mit ELSTER-Zertifikat übermittelt werden (wie <see cref="LSB"/>).</summary>
        SvElsterOnly = LSB,

        /// <summary>Meldungen der Krankenkassen (DSKK, Verfahren SAG).</summary>
        SAG = 10,

        /// <summary>Meldungen der Krankenkassen über die DSRV (wie <see cref="SAG"/>).</summary>
        DSRV = SAG,

        /// <summary>Anfragen einer Versicherungsnummer (DSVV).</summary>
        VSA = 11,

        /// <summary>Anfragen einer Versicherungsnummer (wie <see cref="VSA"/>).</summary>
        ExtraEntgelt_VSA = VSA,

        /// <summary>Anfragen einer Versicherungsnummer (wie <see cref="VSA"/>).</summary>
        EvAVN = VSA,

        /// <summary>Rückmeldungen aus dem Versicherungsnummernverzeichnis (wie <see cref="VSA"/>).</summary>
        Svnr = VSA,

        /// <summary>UV-Lohnnachweise.</summary>
        UV = 12,

        /// <summary>UV-Lohnnachweise (wie <see cref="UV"/>).</summary>
        uvl = UV,

        /// <summary>UV-Lohnnachweise (wie <see cref="UV"/>).</summary>
        UVUV00 = UV,

        /// <summary>UV-Lohnnachweise (wie <see cref="UV"/>).</summary>
        EvUVLN = UV,

        /// <summary>UV-Lohnnachweise, DSKO-Verfahren UVELN (wie <see cref="UV"/>).</summary>
        UVEV = UV,

        /// <summary>rvBEA (Bescheinigungen elektronisch annehmen, Rentenversicherung).</summary>
        RvBEA = 13,

        /// <summary>rvBEA (wie <see cref="RvBEA"/>).</summary>
        RvBea = RvBEA,

        /// <summary>rvBEA (wie <see cref="RvBEA"/>).</summary>
        EvRvbea = RvBEA,

        /// <summary>rvBEA-Meldungen (wie <see cref="RvBEA"/>).</summary>
        RvbeaMeldung = RvBEA,

        /// <summary>rvBEA-Verfahren A101.</summary>
        A101 = 14,

        /// <summary>rvBEA-Verfahren A104 (Antwort auf A101).</summary>
        A104 = 15,

        /// <summary>rvBEA-Verfahren A131.</summary>
        A131 = 16,

        /// <summary>rvBEA-Verfahren A133 (Antwort auf A131).</summary>
        A133 = 17,

        /// <summary>A1-Anträge (Entsendung).</summary>
        A1 = 18,

        /// <summary>A1-Anträge (wie <see cref="A1"/>).</summary>
        RvBEA_A1 = A1,

        /// <summary>A1-Anträge (wie <see cref="A1"/>).</summary>
        EvA1 = A1,

        /// <summary>A1-Anträge (wie <see cref="A1"/>).</summary>
        KAntrag = A1,

        /// <summary>A1-Anträge (wie <see cref="A1"/>); außerhalb des SV-Bereichs, braucht aber ein ITSG-Zertifikat.</summary>
        AAnmeldung = A1,

        /// <summary>A1-Bescheinigungen.</summary>
        KBescheinigung = 19,

        /// <summary>Rückmeldungen zu A1-Anträgen (Erweiterung A1).</summary>
        ErweiterungA1 = 20,

        /// <summary>DSRV-Nachrichtentyp A1 (Selbständige).</summary>
        meVA1S = 21,

        /// <summary>DSRV-Nachrichtentyp A1 (Arbeitnehmer).</summary>
        meVA1A = 22,

        /// <summary>DSRV-Nachrichtentyp RVA (rvBEA).</summary>
        meVRVA = 23,

        /// <summary>DSRV-Nachrichtentyp ARV (rvBEA).</summary>
        meVARV = 24,

        /// <summary>rvBEA-Rückmeldungen.</summary>
        RvbeaRueckmeldung = 25,

        /// <summary>rvBEA-Meldungen ab 2019 (über GKV oder Drittmittler).</summary>
        Rvi2019 = 26,

        /// <summary>Fehlermeldungen der AOK.</summary>
        AOK = 27,

        /// <summary>Fehlermeldungen der AOK (wie <see cref="AOK"/>).</summary>
        Aok = AOK,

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

        /// <summary>AAG-Rückmeldungen der Krankenkassen (Datensätze DSRA).</summary>
        DsRA = 41,

        /// <summary>AAG-Rückmeldungen (wie <see cref="DsRA"/>).</summary>
        DSRAV = DsRA,

        /// <summary>AAG-Rückmeldungen (wie <see cref="DsRA"/>).</summary>
        Ixvalio = DsRA,

        /// <summary>AAG-Rückmeldungen (wie <see cref="DsRA"/>).</summary>
        SvSofortmeldungRueckmeldung = DsRA,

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

        /// <summary>UV-Unternehmensstammdaten (wie <see cref="GkvKomServerUvuStammdaten"/>).</summary>
        Uvx = GkvKomServerUvuStammdaten,

        /// <summary>Meldungen, die nach der Dateinummer geordnet zuletzt versandt werden (Art 1).</summary>
        Av1 = 51,

        /// <summary>Meldungen, die nach der Dateinummer geordnet zuletzt versandt werden (Art 2).</summary>
        Av2 = 52,

        /// <summary>DEÜV-Meldungen der Krankenkassen (DSKO-Verfahren DEUEV).</summary>
        B10 = 53,

        /// <summary>DEÜV-Meldungen der Krankenkassen (wie <see cref="B10"/>).</summary>
        DEUEV = B10,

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

        /// <summary>
        /// Lohnsteuerbescheinigungen, die <c>UebertragungElster</c> neben <see cref="ElsterLohn"/> als eigenes Verfahren
        /// behandelt (eigener Wert, weil beide im selben <c>switch</c> stehen).
        /// </summary>
        ElsterLohnsteuerbescheinigung = 79,
    }
}
