namespace Quanedex.Entities
{
    /// <summary>
    /// Der Status eines Eintrags des Zertifikatsspeichers (<see cref="EveCertStore"/>).
    /// </summary>
    public enum EveCertStoreStatus
    {
        /// <summary>Neu angelegt, noch nicht geprüft.</summary>
        New = 0,

        /// <summary>Gültig, in Gebrauch.</summary>
        Valid = 1,

        /// <summary>Wie <see cref="Valid"/>.</summary>
        Gueltig = Valid,

        /// <summary>Eingelesen und gültig (wie <see cref="Valid"/>).</summary>
        Read = Valid,

        /// <summary>Das maßgebliche Zertifikat (wie <see cref="Valid"/>).</summary>
        Relevant = Valid,

        /// <summary>Aktiv (wie <see cref="Valid"/>).</summary>
        Active = Valid,

        /// <summary>Beantragt, die Antwort des Trustcenters steht aus.</summary>
        Requested = 2,

        /// <summary>Antrag hinzugefügt (wie <see cref="Requested"/>).</summary>
        Added = Requested,

        /// <summary>Antrag offen (wie <see cref="Requested"/>).</summary>
        Pending = Requested,

        /// <summary>Ungültig, durch ein neueres Zertifikat oder einen neueren Antrag ersetzt.</summary>
        Cancelled = 3,

        /// <summary>Wie <see cref="Cancelled"/>.</summary>
        Ungueltig = Cancelled,

        /// <summary>Gelöscht.</summary>
        Deleted = 4,

        /// <summary>Abgelaufen.</summary>
        Expired = 5,
    }
}
