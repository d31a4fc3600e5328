namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Annahmestelle aus der Liste der Annahmestellen (AGV) mit Zertifikat, wie sie für einen Absender geladen wurde.
    /// </summary>
    public class EveAnnahmeAgv
    {
        public virtual int Id { get; set; }

        /// <summary>Der Absender, für den die Liste geladen wurde.</summary>
        public virtual AbsenderOnlineversand Absender { get; set; }

        /// <summary>Betriebsnummer der Annahmestelle.</summary>
        public virtual string AgvBn { get; set; }
    }
}
