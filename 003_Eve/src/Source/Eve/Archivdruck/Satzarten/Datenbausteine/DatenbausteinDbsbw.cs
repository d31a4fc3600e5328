namespace Eve.MeldeDaten.Archivdruck
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using log4net;

    /// <summary>
    /// DBSB-Worker
    /// Siehe technische Spezifikation Vorschlag 4.1.1, Seite 44
    /// </summary>
    public class DatenbausteinDbsbw : IDatenbaustein
    {
        /// <summary>
        /// die Logging-Klasse für diese Klasse
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>die speziellen Feldinformationen für diesen Datenbaustein</summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>die speziellen Feldinformationen für diesen Datenbaustein</summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        #region Umfang und Inhalt des Satzarts in Abhängigkeit vom Ausgabeformat

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DatenbausteinDbsbw"/>-Klasse daten vom Owner offset verschoben
        /// </summary>
        /// <param name="owner">der Datensatz zu diesem Datenbaustein (beinhaltet die Daten)</param>
        /// <param name="offset">die Verschiebung innerhalb der Satzes (Datenbausteine beginnen sonst an 0)</param>
        public DatenbausteinDbsbw(IDatensatz owner, int offset)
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
        /// ruft die maximale Länge des Datenbausteins
        /// </summary>
        /// <returns>maximale Länge des Datenbausteins</returns>
        public static int GetLength()
        {
            return 43;
        }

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
                //"Hinweis-VSB2.1-468.1"
                { "VSB", new FeldSpec(1, 1, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VSB", "VORZEICHEN-STEUERFREIE-BEZUEGE") },

                //"Hinweis-SB2.1-468.1"
                { "SB", new FeldSpec(2, 11, FeldSpec.Typ.NumerischNk, FeldSpec.Art.Mussangabe, "SB", "STEUERFREIE-BEZUEGE") },

                //"Hinweis-SBART2.1-468.1"
                { "SBART", new FeldSpec(12, 13, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "SBART", "ART-DES-STEUERFREIEN-BEZUGS") },

                ////"Hinweis-RES-2.1-469.1"
                { "RES", new FeldSpec(14, 43, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES", "RESERVE") }
            };
        }

        /// <summary>
        /// Spezfikation der Fehler in dieser Satzart
        /// </summary>
        /// <returns>eine Dictionary mit String als Schlüssel und FehlerSpezifikation als Wert</returns>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            ////     ID            Kuerzel(Schlüssel im FeldSpec))   Beschreibung des Fehlers (Mariendatei als String formatiert)
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBSB029", new FehlerSpezifikation("DBSB029", "VSB", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBSB030", new FehlerSpezifikation("DBSB030", "SB", "Zulässig sind nur numerische Zeichen.") },
                { "DBSB050", new FehlerSpezifikation("DBSB050", "SBART", "Zulässig sind nur die Ziffern „01“, „02“, „04“, „06“ bis „18“ und „99“.") },
                { "DBSB060", new FehlerSpezifikation("DBSB060", "RES", "Zulässig ist nur die Grundstellung.") },
            };        
        }

        #endregion // Umfang und Inhalt der Satzart in Abhängigkeit vom Ausgabeformat

        #region Metadaten ==============================================================
        /// <summary>
        /// Gibt ein FehlerInfo-Struct zu einem übergebenden Fehlerschlüssel zurück
        /// </summary>
        /// <param name="fehlerId">der Fehlercode</param>
        /// <returns>ein FehlerInfo als Ergebnis</returns>
        public static FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation fs;
                fehlerSpez.TryGetValue(fehlerId, out fs);
                if (fs != null)
                {
                    string langbezeichnung = fieldSpec[fs.FeldKuerzel].Langbezeichnung;
                    return new FehlerInfo("DBSB", langbezeichnung, fs.Beschreibung, fehlerId);
                }
            }
            catch (Exception) 
            { 
            }

            return null;
        }

        #endregion // Metadaten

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
        /// Gets Vorzeichen: "Hinweistext 2.1 - Seite 468 - Absatz 1"
        /// </summary>
        /// <value>Vorzeichen : Schlüssel VSB der FieldSpec</value>
        public string Vorzeichen
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("VSB");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'Vorzeichen'";
                    log.Error("[DatenbausteinDbsbw.Vorzeichen] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Gets Höhe: "Hinweistext 2.1 - Seite 468 - Absatz 1"
        /// </summary>
        /// <value>Hoehe : Schlüssel SB der FieldSpec</value>
        public string Hoehe
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("SB");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'Hoehe'";
                    log.Error("[DatenbausteinDbsbw.Hoehe] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Gets Art: "Hinweistext 2.1 - Seite 468 - Absatz 1"
        /// </summary>
        /// <value>Art : Schlüssel SBART der FieldSpec</value>
        public string Art
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("SBART");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'Art'";
                    log.Error("[DatenbausteinDbsbw.Art] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Gets Res: "Hinweistext 2.1 - Seite 468 - Absatz 1"
        /// </summary>
        /// <value>Res : Schlüssel RES der FieldSpec</value>
        public string Res   
        {
            get
            {
                try
                {
                    return this.GetFieldByKurzBezeichnung("RES");
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'Res'";
                    log.Error("[DatenbausteinDbsbw.Res] " + msg, ex);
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
