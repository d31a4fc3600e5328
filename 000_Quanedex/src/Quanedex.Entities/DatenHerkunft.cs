namespace Quanedex.Entities
{
    /// <summary>
    /// Die Herkunft eines SV-Nummern-Datensatzes (<see cref="EveSvnr.DatenHerkunft"/>); die Werte stimmen mit
    /// <see cref="EveSvnrDatenHerkunft"/> überein.
    /// </summary>
    public enum DatenHerkunft
    {
        /// <summary>Manuell eingelesene Meldedatei (<see cref="EveSvnrDatenHerkunft.Datenstamm"/>).</summary>
        Manuell = 1,

        /// <summary>Rückmeldung aus dem Versicherungsnummernverzeichnis (<see cref="EveSvnrDatenHerkunft.ExtraStandard"/>).</summary>
        SvNummernVerzeichnis = 2,
    }
}
