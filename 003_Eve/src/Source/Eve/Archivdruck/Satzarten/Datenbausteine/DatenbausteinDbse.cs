namespace Eve.MeldeDaten.Archivdruck
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using log4net;

    /// <summary>
    /// B.1.3 Datenbaustein Enthält die steuerpflichtigen sonstigen Bezüge - "DBSE"
    /// Siehe technische Spezifikation Vorschlag 4.1.1, Seite 43
    /// </summary>
    public class DatenbausteinDbse : IDatenbaustein
    {
        /// <summary>
        /// die Logging-Klasse für diese Klasse
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>die speziellen Feldinformationen für diesen Datenbaustein</summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>die speziellen Feldinformationen für diesen Datenbaustein</summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>Anfangspositionen siehe <see cref="DbsewPositions"/></summary>
        private int[] dbsewPositions_;

        #region Umfang und Inhalt des Satzarts in Abhängigkeit vom Ausgabeformat

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DatenbausteinDbse"/>-Klasse daten vom Owner offset verschoben
        /// </summary>
        /// <param name="owner">der Datensatz zu diesem Datenbaustein (beinhaltet die Daten)</param>
        /// <param name="offset">die Verschiebung innerhalb der Satzes (Datenbausteine beginnen sonst an 0)</param>
        public DatenbausteinDbse(IDatensatz owner, int offset)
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
        /// ruft den maximalen Umfang der Angaben aus dem Datenbaustein für die Basis
        /// </summary>
        /// <returns>maximale maximale Umfang Basis vom Datenbaustein</returns>
        public static int GetBaseLength()
        {
            return 6;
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
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "ANSTSOB", new FeldSpec(5, 6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ANSTSOB", "ANZAHL-STEUERPFLICHTIGER-SONSTIGER-BEZUG") },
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
                { "DBSE001", new FehlerSpezifikation("DBSE001", "KE", "Zulässig ist „DBSE“.") },
                { "DBSE910", new FehlerSpezifikation("DBSE910", "KE", "Zulässig ist nur die Datenlänge 6 + ANSTSOB * 43.") },
                { "DBSE010", new FehlerSpezifikation("DBSE010", "ANSTSOB", "Zulässig sind nur numerische Zeichen.") },
                { "DBSE020", new FehlerSpezifikation("DBSE020", "ANSTSOB", "Es muss mindestens ein steuerpflichtiger sonstiger Bezug vorhanden sein (ANSTSOB >= 1).") },
            };        
        }

        #endregion // Umfang und Inhalt der Satzart in Abhängigkeit vom Ausgabeformat

        #region Metadaten ==============================================================

        /// <summary>
        /// Gibt ein FehlerInfo zu einem Fehlerschlüssel zurück, sucht auch bei den angehängten Datenbausteinen Dbsew
        /// </summary>
        /// <param name="fehlerId">der Fehlercode</param>
        /// <returns>ein FehlerInfo als Ergebnis</returns>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation fs;
                fehlerSpez.TryGetValue(fehlerId, out fs);
                if (fs != null)
                {
                    string langbezeichnung = fieldSpec[fs.FeldKuerzel].Langbezeichnung;
                    string opt = this.GetFieldByKurzBezeichnung(fs.FeldKuerzel);
                    return new FehlerInfo("DBSE", langbezeichnung, fs.Beschreibung, fehlerId, opt);
                }
            }
            catch (Exception)
            {
            }

            return Archivdruck.DatenbausteinDbsew.GetFehlerInfo(fehlerId);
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
        /// Gets Kennung: "Hinweistext 2.1 - Seite 465 -  KE (Kennung)"
        /// </summary>
        /// <value>String : die Kennung aus FieldSpec aus dem Schlüssel 'KE'</value>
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
                    log.Error("[DatenbausteinDbse.Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Gets AnzahlAngehaengterDatenbausteine: "Hinweistext 2.1 - Seite 465 -  ANSTSOB (Anzahl steuerpflichtiger sonstiger Bezüge)"
        /// </summary>
        /// <value>Int32 : der Wert vom FeldSpec aus dem Schlüssel 'ANSTSOB'</value>
        public int AnzahlAngehaengterDatenbausteine
        {
            get
            {
                try
                {
                    return int.Parse(this.GetFieldByKurzBezeichnung("ANSTSOB"));
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Zugriff auf 'AnzahlAngehaengterDatenbausteine'";
                    log.Error("[DatenbausteinDbse.AnzahlAngehaengterDatenbausteine] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        #endregion

        #region Datenbausteine =========================================================
        /// <summary>
        /// Gets die Anfangspositionen der Datenbausteine wie sie im Datensatz vorgefunden werden
        /// base.Offset + Baselength + anzahl * SatzartLength
        /// </summary>
        private int[] DbsewPositions
        {
            get
            {
                if (this.dbsewPositions_ == null)
                {
                    int anzahlSB = this.AnzahlAngehaengterDatenbausteine;
                    this.dbsewPositions_ = new int[anzahlSB];
                    int startPos = this.Offset + GetBaseLength();
                    int dbsewLength = Archivdruck.DatenbausteinDbsew.GetLength();
                    for (int i = 0; i < anzahlSB; i++)
                    {
                        this.dbsewPositions_[i] = startPos + (i * dbsewLength);
                    }
                }

                return this.dbsewPositions_;
            }
        }

        /// <summary>
        /// Gets AnzahlDatenbausteineDbsew errechnete Anzahl einmalige DatenbausteineDbsew am Ende
        /// </summary>
        public int AnzahlDatenbausteineDbsew
        {
            get { return this.DbsewPositions.Length; }
        }

        /// <summary>
        /// Erzeugt DatenbausteinDbsew zur übergebenen Position
        /// </summary>
        /// <param name="i">der Parameter für die positionen von 0 beginnend</param>
        /// <returns>einen DatenbausteinDbsew zur gegebenen Position oder null bei unzulässigem Parameter</returns>
        public DatenbausteinDbsew DatenbausteinDbsew(int i)
        {
            if (i >= 0 && i < this.AnzahlDatenbausteineDbsew)
            {
                return new DatenbausteinDbsew(this.Owner, this.DbsewPositions[i]);
            }
            else
            {
                return null;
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
