using System;
using System.Collections.Generic;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Ein Datenbaustein, dessen einziges Feld seine Kennung ist (DBAA, DBZU, DBZD).
    /// </summary>
    public abstract class DatenbausteinMitKennung : IDatenbaustein
    {
        private static readonly Dictionary<string, FeldSpec> fieldSpec = new Dictionary<string, FeldSpec>
        {
            { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") }
        };

        private readonly ILog log;
        private readonly string kennzeichen;

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        /// <param name="kennzeichen">Kennung des Datenbausteins.</param>
        protected DatenbausteinMitKennung(IDatensatz owner, int offset, string kennzeichen)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            log = LogManager.GetLogger(EveMain.LogRepositoryName, GetType());
            Owner = owner;
            Offset = offset;
            this.kennzeichen = kennzeichen;

            if (string.IsNullOrWhiteSpace(Satz)) throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        public IDatensatz Owner { get; private set; }

        public int Offset { get; private set; }

        private string Satz => Owner.Satz;

        #region Feldzugriff

        private string GetField(int startPos, int endPos)
        {
            var start = startPos + Offset;
            var ende = endPos + Offset;
            if (start < 1) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Eins");
            if (start > ende) throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            if (ende > Satz.Length) throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            return Satz.Substring(start - 1, ende - start + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = fieldSpec[kurzBezeichnung];
            return GetField(spec.StartPos, spec.EndPos);
        }

        #endregion

        /// <summary>
        /// Liefert die Beschreibung eines Fehlers aus <paramref name="fehlerSpez"/>, oder null, wenn die Fehlernummer
        /// nicht darin steht.
        /// </summary>
        protected FehlerInfo GetFehlerInfo(string fehlerId, IReadOnlyDictionary<string, FehlerSpezifikation> fehlerSpez)
        {
            try
            {
                FehlerSpezifikation spez;
                if (fehlerId != null && fehlerSpez.TryGetValue(fehlerId, out spez))
                {
                    var feldLangBezeichnung = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    var feldInhalt = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    return new FehlerInfo(kennzeichen, feldLangBezeichnung, spez.Beschreibung, fehlerId, feldInhalt);
                }
            }
            catch (System.Exception ex)
            {
                log.Warn("[" + GetType().Name + ".GetFehlerInfo] Fehlerbeschreibung zu " + fehlerId + " nicht verfügbar", ex);
            }

            return null;
        }

        /// <summary>
        /// Kennung des Datenbausteins im Datensatz.
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (System.Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[" + GetType().Name + ".Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
    }
}
