namespace Quanedex.Entities
{
    /// <summary>
    /// Die Herkunft eines SV-Nummern-Datensatzes (<see cref="EveSvnr"/>); die Werte stimmen mit <see cref="DatenHerkunft"/>
    /// überein.
    /// </summary>
    public enum EveSvnrDatenHerkunft
    {
        /// <summary>Aus dem eigenen Datenstamm (Meldedatei).</summary>
        Datenstamm = 1,

        /// <summary>Aus einer eXTra-Rückmeldung.</summary>
        ExtraStandard = 2,
    }
}
