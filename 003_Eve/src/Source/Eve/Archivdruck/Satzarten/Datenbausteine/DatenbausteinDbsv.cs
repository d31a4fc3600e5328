namespace Eve.MeldeDaten.Archivdruck
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using log4net;

    /// <summary>
    /// B.1.2 Datenbaustein Enthält Informationen für Rechtskreis Sozialversicherung-Vordruck
    /// (Baustein für Papieranmeldungen)"DBSV"
    /// Siehe technische Spezifikation Vorschlag 4.1.1, Seite 43
    /// </summary>
    public class DatenbausteinDbsv : IDatenbaustein
    {
        /// <summary>
        /// die Logging-Klasse für diese Klasse
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>die speziellen Feldinformationen für diesen Datenbaustein</summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        #region Umfang und Inhalt des Satzarts in Abhängigkeit vom Ausgabeformat

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DatenbausteinDbsv"/>-Klasse daten vom Owner offset verschoben
        /// </summary>
        /// <param name="owner">der Datensatz zu diesem Datenbaustein (beinhaltet die Daten)</param>
        /// <param name="offset">die Verschiebung innerhalb der Satzes (Datenbausteine beginnen sonst an 0)</param>
        public DatenbausteinDbsv(IDatensatz owner, int offset)
        {
            this.Owner = owner;
            this.Offset = offset;

            // Parameter-Annahmeprüfung
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (string.IsNullOrWhiteSpace(this.Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// ruft den Inhalt des Satzes vom dem Datensatz zu diesem Datenbaustein (beinhaltet die Felder)
        /// </summary>
        /// <value>der Satz des <see cref="IDatenbaustein.Owner"/> </value>
        private string Satz
        {
            get { return this.Owner.Satz; }
        }

        /// <summary>Gets die Verschiebung innerhalb des Satzes (Datenbausteine beginnen sonst an 0).</summary>
        /// <value>der Wert für die Verschiebung innerhalb des Satzes.</value>
        public int Offset { get; private set; }

        /// <summary>
        /// Spezifikation des Satzart
        /// </summary>
        /// <returns> eine Dictionary mit String als Schlüssel und FeldSpec als Wert</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            //// einzutragen sind die Kurzbezeichnungen wie im PDF ausgewiesen (keine Schlüsselzeichen)

            //// tgHinzu  Vorspalte                           s==(S#-#)
            //// andere                                       n      nk             ja
            /////KÜ/DSF/S==BE==TS=DSl=TE=NAME==============KTF=DENA==REGELWERKSVERPFLICHTUNG======================Langbezeichnung====================================
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "KENNZSVA", new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZSVA", "KENNZ-SVA") },
            };
        }
        #endregion

        #region Feldzugriff: Anlage ist an DatensatzAngabenGdpart gelehnt ==============

        /// <summary>
        /// Liest den Auszug aus dem Satz an Stelle des jeweiligen Feldes aus
        /// </summary>
        /// <param name="startPos">Startposition der Werts vom 1 beginnend</param>
        /// <param name="endPos">die occurrence des Feldes (von 1 beginnend)</param>
        /// <returns>der Wert von der Feldstelle der Occurrence</returns>
        private string getField(int startPos, int endPos)
        {
            int realStartPos = startPos + this.Offset;
            int realEndPos = endPos + this.Offset;
            if (realStartPos < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if (realStartPos > realEndPos)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            
            if (realEndPos > this.Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            return this.Satz.Substring(realStartPos - 1, (realEndPos - realStartPos) + 1).Trim();
        }

        /// <summary>
        /// Liest den Auszug aus dem Satz an Stelle des jeweiligen Feldes aus
        /// </summary>
        /// <param name="kurzBezeichnung">der Key vom FeldSpec für das Property der Klasse</param>
        /// <returns>der Wert an der Stelle</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec fs = fieldSpec[kurzBezeichnung];
            return this.getField(fs.StartPos, fs.EndPos);
        }
        #endregion

        #region Daten ==================================================================

        /// <summary>
        /// Gets Kennung: "Hinweistext 2.1 - Seite 518-519 -  KE"
        /// </summary>
        /// <value>String : die Kennung DBSV</value>
        public string Kennung
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbsv.Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Gets KennzeichenSvAusweis: "Hinweistext 2.1 - Seite 518-519 -  KENNZSVA"
        /// </summary>
        /// <value>String : Kennzeichen für Lücke im SVAusweis</value>
        public string KennzeichenSvAusweis
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("KENNZSVA");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'KennzeichenSvAusweis'";
                    log.Error("[DatenbausteinDbsv.KennzeichenSvAusweis] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        #endregion

        #region functions and properties ===============================================
        /// <summary>Gets der Zeiger auf den Datensatz.</summary>
        /// <value>der Datensatz zum Datenbaustein</value>
        public IDatensatz Owner { get; private set; }
        #endregion
    }
}
