namespace Eve.Uebertragung.ExtraSvMeldung
{
    using System;
    using System.Linq;

    using Quanedex.Common;
    using Quanedex.Entities;
    using Eve.MeldeDaten;
    using SocialInsurance.Germany.Messages.Pocos;

    /// <summary>
    /// Statische Werte für die Extrakommunikation mit der SV
    /// </summary>
    internal static class ExtraSvKonfig
    {
        #region Konstanten

        /// <summary>
        /// Betriebsnummer der DASBV
        /// </summary>
        internal const string BnDasbv = "17625773"; // gültig: https://portal.gkv-kommunikationsserver.de/die-gkv-daten/betriebsnummern-der-krankenkassen/

        /// <summary>
        /// Produktions-URI für den Elektronischen Datentransfer (Ticket #20148)
        /// </summary>
        private static readonly Uri UriMeldungExtra14 = new Uri("https://verarbeitung.gkv-kommunikationsserver.de/meldung/extra14.meldung");

        /// <summary>
        /// Produktions-URI für die Verfahrensabfrage (Ticket #20148)
        /// </summary>
        private static readonly Uri UriAnfrageExtra14 = new Uri("https://verarbeitung.gkv-kommunikationsserver.de/anfrage/extra14.anfrage");

        /// <summary>
        /// Produktions-URI für den Quittungsabruf (Ticket #20148)
        /// </summary>
        private static readonly Uri UriQuittungExtra14 = new Uri("https://verarbeitung.gkv-kommunikationsserver.de/quittung/extra14.quittung");

        /// <summary>
        /// Alte ECODatenaustauschDRV Schnittstelle (Ticket #20797)
        /// </summary>
        private static readonly Uri UriDsrvExtra14 = new Uri("https://itsg.eservice-drv.de/extra1_4/rest");

        /// <summary>
        /// Alte ECODatenaustauschDRV Schnittstelle (Ticket #20797)
        /// </summary>
        private static readonly Uri UriDsrvExtra14Test = new Uri("https://itsg.eservicet-drv.de/extra1_4/rest");

        /// <summary>
        /// Neue ECODatenaustauschDRV Schnittstelle (Ticket #20797)
        /// </summary>
        private static readonly Uri UriRvBea = new Uri("https://itsg.eservice-drv.de/rvbea/rest");

        /// <summary>
        /// Neue ECODatenaustauschDRV Schnittstelle (Ticket #20797)
        /// </summary>
        private static readonly Uri UriRvBeaTest = new Uri("https://itsg.eservicet-drv.de/rvbea/rest");

        /// <summary>
        /// KOMO-Bezeichnung Krankenkassen
        /// </summary>
        // ReSharper disable once InconsistentNaming
        internal static readonly string GkvKomServerName = "Kommunikationsserver";

        /// <summary>
        /// Betriebsnummer des GKV-Kommunikationsservers (Ticket #20449)
        /// </summary>
        internal static readonly string GkvKomServerBn = "19878051";

        /// <summary>
        /// Hersteller
        /// </summary>
        internal static readonly string Manufacturer = ExtraDefaults.Manufacturer;

        /// <summary>
        /// Produktname
        /// </summary>
        internal static readonly string Product = ExtraDefaults.Product;
        #endregion

        /// <summary>
        /// Liefert den Http-Endpunkt des DSRV-Servers abhängig vom angeforderten Arbeitsschritt
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        internal static Uri GetUriDsrv(ExtraSvStep step, bool test) => (test) ? UriDsrvExtra14Test : UriDsrvExtra14;

        /// <summary>
        /// Liefert den Http-Endpunkt von rvBEA abhängig vom angeforderten Arbeitsschritt
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        internal static Uri GetUriRvBea(ExtraSvStep step, bool test) => (test) ? UriRvBeaTest : UriRvBea;

        /// <summary>
        /// Liefert den Http-Endpunkt von GKV-Kommunikationsserver abhängig vom angeforderten Arbeitsschritt
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        internal static Uri GetUriGkv(ExtraSvStep step) => ModifyScheme(GetUriExtra14(step));


        /// <summary>
        /// Bei Konfiguration<see cref="DConfiguration.OluempUseHttpInsteadOfHttps"/>
        /// wird der gesicherte Kanal deaktiviert 
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private static Uri ModifyScheme(Uri uri)
        {
            return DConfiguration.OluempUseHttpInsteadOfHttps ? new UriBuilder(uri) { Scheme = "http", Port = 80 }.Uri : uri;
        }

        /// <summary>
        /// Liefert den Http-Endpunkt des GKV-Kommunikationsserver abhängig vom angeforderten Arbeitsschritt
        /// </summary>
        /// <returns>
        /// The <see cref="Uri"/>.
        /// </returns>
        /// <exception cref="NotSupportedException"></exception>
        private static Uri GetUriExtra14(ExtraSvStep step)
        {
	        switch(step)
	        {
		        case ExtraSvStep.SendMessage:
			        return UriMeldungExtra14;
				case ExtraSvStep.QueryResponse:
					return UriAnfrageExtra14;
				case ExtraSvStep.Acknowledge:
					return UriQuittungExtra14;
                default:
	                throw new NotSupportedException();
			}
        }

        /// <summary>
        /// Überprüft anhand der Betriebsnummer, ob der Versand über den GKV-Kommunikationsserver erfolgen kann oder per E-Mail
        /// </summary>
        /// <param name="mdd"><see cref="MessageInfo"/> der zu versendenden Datei</param>
        /// <param name="message">Information, warum eine Übertragung erfolgen kann/nicht erfolgen kann</param>
        /// <returns>Übertragung möglich?</returns>
        public static bool UebertragungMoeglich(MessageInfo mdd, out string message)
        {
            return UebertragungMoeglich(mdd, mdd.Vorlaufsaetze.Single().BetriebsnummerEmpfaenger, out message);
        }

        /// <summary>
        /// Überprüft anhand der Betriebsnummer, ob der Versand über den GKV-Kommunikationsserver erfolgen kann oder per E-Mail
        /// </summary>
        /// <param name="file"><see cref="EveFileInfo"/> der zu versendenden Datei.</param>
        /// <param name="bnDav">Die Betriebsnummer der Datenannahmestelle</param>
        /// <param name="message">Information, warum eine Übertragung erfolgen kann/nicht erfolgen kann</param>
        /// <returns>Übertragung möglich?</returns>
        public static bool UebertragungMoeglich(EveFileInfo file, string bnDav, out string message)
        {
            // Wenn es sich um eine Datei mit Elementen handelt, kann evtl. auch an den DSRV gesendet werden, muss aber nicht
            if (file is MessageInfo gkvFile)
            {
                if (gkvFile.Message.DSMEV02.Count != 0 && gkvFile.Message.DSMEV02.All(x => x.GD == 20) && gkvFile.Message.DSMEV03.Count == 0 ||
                    gkvFile.Message.DSMEV03.Count != 0 && gkvFile.Message.DSMEV03.All(x => x.GD == 20) && gkvFile.Message.DSMEV02.Count == 0 ||
                    gkvFile.Message.DSMEV04.Count != 0 && gkvFile.Message.DSMEV04.All(x => x.GD == 20) && gkvFile.Message.DSMEV02.Count == 0 && gkvFile.Message.DSMEV03.Count == 0 ||
                    gkvFile.Message.DSMEV05.Count != 0 && gkvFile.Message.DSMEV05.All(x => x.GD == 20) && gkvFile.Message.DSMEV02.Count == 0 && gkvFile.Message.DSMEV03.Count == 0 && gkvFile.Message.DSMEV04.Count == 0)
                {
                    message = "Versand an DSRV-Server möglich.";
                    return true;
                }

                bool isType58 = gkvFile.Message.DSMEV02.Any(x => x.GD == 58) ||
                                gkvFile.Message.DSMEV03.Any(x => x.GD == 58) ||
                                gkvFile.Message.DSMEV04.Any(x => x.GD == 58) ||
                                gkvFile.Message.DSMEV05.Any(x => x.GD == 58);
                bool? fErueck = gkvFile.Message.KommunikationV02?.FERUECK;
                return UebertragungMoeglich(bnDav, gkvFile.Verfahren, fErueck, isType58, out message);
            }
            else if (file is XmlPayloadInfo gkvXmlFile)
            {
                if (gkvXmlFile.EmpfaengerBetriebsnummer == Dsrv.DsrvTransferMethodHandler.ReceiverID)
                {
                    message = "Versand an DSRV-Server möglich.";
                    return true;
                }
                return UebertragungMoeglich(gkvXmlFile.EmpfaengerBetriebsnummer, gkvXmlFile.Verfahren, null, false, out message);
            }
            else
            {
                message = "Der Dateityp ist nicht bekannt.";
                return false;
            }
        }

        /// <summary>
        /// Überprüft anhand der Betriebsnummer, ob der Versand über den GKV-Kommunikationsserver erfolgen kann oder per E-Mail
        /// </summary>
        /// <param name="bnDav">Die Betriebsnummer der Datenannahmestelle</param>
        /// <param name="verfahrensKuerzel"></param>
        /// <param name="uebermittlungFehlerprotokoll"><see cref="Quanedex.Entities.EveDatenSendung.Fuec"/></param>
        /// <param name="isType58">Muss ein Kommunikationsdatensatz an den GKV-Kommunikationsserver gesendet werden?</param>
        /// <param name="message">Information, warum eine Übertragung erfolgen kann/nicht erfolgen kann</param>
        /// <returns>Übertragung möglich?</returns>
        private static bool UebertragungMoeglich(string bnDav, EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel, bool? uebermittlungFehlerprotokoll, bool? isType58, out string message)
        {
	        if (DConfiguration.OluempActivateGkvKomServer)
	        {
				message = "Versand über den GKV-Kom-Server global aktiviert.";
				return true;
			}

            // Kommunikationsdatensatz forder eine Rückmeldung
            if (uebermittlungFehlerprotokoll != null)
            {
                message = "Versand nur über E-Mail möglich.";
                return false;
            }

            message = "Versand an GKV-Kom-Server, weil Rückmeldungen über GKV-Kom-Server gefordert werden.";
            return true;
        }
    }
}
