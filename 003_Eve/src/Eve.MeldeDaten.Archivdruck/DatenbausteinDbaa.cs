using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Datenbaustein DBAA – Ansprechpartner für das Erstattungsverfahren (DSER).
    /// </summary>
    public class DatenbausteinDbaa : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kennung des Datenbausteins.
        /// </summary>
        public const string Kennzeichen = "DBAA";

        private static readonly Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        public DatenbausteinDbaa(IDatensatz owner, int offset)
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
                    log.Error("[DatenbausteinDbaa.Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
    }
}
