using Quanedex.Entities.Settings;

namespace Quanedex.Entities
{
    /// <summary>
    /// Die Einstellungen der Datenübermittlung (ein Datensatz).
    /// </summary>
    public class EveSettings
    {
        public virtual int Id { get; set; }

        /// <summary>Schlüssel der Einstellungen (derselbe Wert wie <see cref="Id"/>).</summary>
        public virtual int EveSettingsId
        {
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>Die ELSTER-Einstellungen.</summary>
        public virtual ElsterSettings Elster { get; set; }
    }
}
