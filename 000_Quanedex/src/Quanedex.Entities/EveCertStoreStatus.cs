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

        /// <summary>Beantragt, die Antwort des Trustcenters steht aus.</summary>
        Requested = 2,

        /// <summary>Ungültig, durch ein neueres Zertifikat oder einen neueren Antrag ersetzt.</summary>
        Cancelled = 3,

        /// <summary>Gelöscht.</summary>
        Deleted = 4,

        /// <summary>Abgelaufen.</summary>
        Expired = 5,
    }
}
