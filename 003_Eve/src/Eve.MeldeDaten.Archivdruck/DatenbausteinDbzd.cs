using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Datenbaustein DBZD – Zusatzdaten (MVDS, DSVV).
    /// </summary>
    public class DatenbausteinDbzd : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kennung des Datenbausteins.
        /// </summary>
        public const string Kennzeichen = "DBZD";

        private static readonly Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        public DatenbausteinDbzd(IDatensatz owner, int offset)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;
            Offset = offset;

            if (string.IsNullOrWhiteSpace(Satz)) throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        public IDatensatz Owner { get; private set; }

        public int Offset { get; private set; }

        private string Satz => Owner.Satz;

        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") }
            };
        }

        private static readonly Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBZD001", new FehlerSpezifikation("DBZD001", "KE", "Zulässig ist „DBZD“.") }
            };
        }

        /// <summary>
        /// Liefert die Beschreibung eines Fehlers dieses Datenbausteins, oder null, wenn die Fehlernummer nicht zu ihm gehört.
        /// </summary>
        /// <param name="fehlerId">Fehlernummer (z. B. "DBZD001").</param>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation spez;
                if (fehlerId != null && fehlerSpez.TryGetValue(fehlerId, out spez))
                {
                    var feldLangBezeichnung = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    var feldInhalt = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    return new FehlerInfo(Kennzeichen, feldLangBezeichnung, spez.Beschreibung, fehlerId, feldInhalt);
                }
            }
            catch (System.Exception ex)
            {
                log.Warn("[DatenbausteinDbzd.GetFehlerInfo] Fehlerbeschreibung zu " + fehlerId + " nicht verfügbar", ex);
            }

            return null;
        }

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
                    log.Error("[DatenbausteinDbzd.Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
    }
}
