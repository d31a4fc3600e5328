using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Zeitstempel zur Datenbank unter einem Schlüssel (z. B. letzte Aktualisierung der Annahmestellenliste).
    /// </summary>
    public class EveDbInfo
    {
        public virtual int Id { get; set; }

        /// <summary>Der Schlüssel.</summary>
        public virtual string Key { get; set; }

        /// <summary>Der Zeitstempel.</summary>
        public virtual DateTime? Value { get; set; }
    }
}
