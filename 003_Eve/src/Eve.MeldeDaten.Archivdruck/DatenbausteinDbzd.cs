using System.Collections.Generic;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Datenbaustein DBZD – Zusatzdaten (MVDS, DSVV).
    /// </summary>
    public class DatenbausteinDbzd : DatenbausteinMitKennung
    {
        /// <summary>
        /// Kennung des Datenbausteins.
        /// </summary>
        public const string Kennzeichen = "DBZD";

        private static readonly Dictionary<string, FehlerSpezifikation> fehlerSpez = new Dictionary<string, FehlerSpezifikation>
        {
            { "DBZD001", new FehlerSpezifikation("DBZD001", "KE", "Zulässig ist „DBZD“.") }
        };

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        public DatenbausteinDbzd(IDatensatz owner, int offset)
            : base(owner, offset, Kennzeichen)
        {
        }

        /// <summary>
        /// Liefert die Beschreibung eines Fehlers dieses Datenbausteins, oder null, wenn die Fehlernummer nicht zu ihm gehört.
        /// </summary>
        /// <param name="fehlerId">Fehlernummer (z. B. "DBZD001").</param>
        public FehlerInfo GetFehlerInfo(string fehlerId) => GetFehlerInfo(fehlerId, fehlerSpez);
    }
}
