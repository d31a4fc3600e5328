namespace Quanedex.Entities
{
    /// <summary>
    /// Das Übertragungsverfahren einer Datensendung.
    /// </summary>
    /// <remarks>
    /// Die Werte 0 bis 7 stimmen mit <c>Eve.MeldeDaten.UebertragungsVerfahren</c> überein
    /// (None, Kks, ExtraSofortMeldung, ExtraSvMeldung, ExtraElenaMeldung, ElsterMeldung, ExtraRvBea, ExtraGkv).
    /// </remarks>
    public enum EveUebertragungsVerfahren
    {
        /// <summary>Kein oder ein nicht unterstütztes Verfahren.</summary>
        NichtUnterstützt = 0,

        /// <summary>Kommunikationsserver der Krankenkassen (eXTra 1.1).</summary>
        KomServer = 1,

        /// <summary>eXTra-Sofortmeldung (DSRV).</summary>
        ExtraSofortMeldung = 2,

        /// <summary>eXTra-SV-Meldung.</summary>
        ExtraSvMeldung = 3,

        /// <summary>ELENA über ELSTER-Rplus.</summary>
        ElsterRplus = 4,

        /// <summary>ELSTER.</summary>
        Elster = 5,

        /// <summary>rvBEA über eXTra.</summary>
        ExtraRvBea = 6,

        /// <summary>GKV-Kommunikationsserver (eXTra 1.4).</summary>
        ExtraGkv = 7,

        /// <summary>Versand über HTTP an die Annahmestelle.</summary>
        Http = 8,

        /// <summary>Versand per E-Mail an die Annahmestelle.</summary>
        Email = 9,

        /// <summary>eXTra-Standard; das genaue Verfahren ergibt sich aus der Meldedatei.</summary>
        ExtraStandard = 10,

        /// <summary>Fehlermeldungen DEH/ENS der DSRV.</summary>
        DsrvDehEnsFehlermeldungen = 11,

        /// <summary>Fehlermeldungen TDG.</summary>
        TdgFehlermeldungen = 12,

        /// <summary>rvBEA über den Drittmittler.</summary>
        RvBeaDrittutility = 13,

        /// <summary>rvBEA über die Sozialversicherung.</summary>
        RvBeaSozialversicherung = 14,

        /// <summary>rvBEA über HTTP.</summary>
        HttpRvBea = 15,

        /// <summary>ELSTER über die neue ERiC-Schnittstelle.</summary>
        EricNew = 16,

        /// <summary>eXTra-SV-Meldung, neues Verfahren.</summary>
        ExtraSvMeldungNew = 17,
    }
}
