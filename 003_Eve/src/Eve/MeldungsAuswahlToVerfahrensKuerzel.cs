/*
 * Turns a combined MeldungsAuswahl flag value into the list of EveMeldeDatenVerfahrensKuerzel
 * values whose names match its set flags. Results come in the order Enum.GetValues returns the
 * flags.
 */
using System;
using System.Collections.Generic;
using Quanedex.Entities;

namespace Eve.DB
{
    public static class MeldungsAuswahlToVerfahrensKuerzel
    {

		public static List<EveMeldeDatenVerfahrensKuerzel> GetVerfahrensKuerzel(MeldungsAuswahl auswahl)
	    {
			//EveVerfahrensKuerzel enthält kein Bitflag -> über MeldungsAuswahl iterieren und zuordnen
		    List<EveMeldeDatenVerfahrensKuerzel> retval = new List<EveMeldeDatenVerfahrensKuerzel>();
		    foreach (MeldungsAuswahl item in Enum.GetValues(typeof(MeldungsAuswahl)))
		    {
			    if ((item != MeldungsAuswahl.None))
			    {
				    if (isFlagSet(auswahl, item))
				    {
					    string eveName = item.ToString();
					    // The mapping is by name only. A set flag with no same-named Kuerzel makes
					    // Enum.Parse throw an ArgumentException.
					    retval.Add((EveMeldeDatenVerfahrensKuerzel) Enum.Parse(typeof(EveMeldeDatenVerfahrensKuerzel), eveName));
				    }
				}
			}
		    return retval;
	    }

		private static bool isFlagSet(MeldungsAuswahl auswahl, MeldungsAuswahl flag)
		{
			// True when any bit of flag is also set in auswahl.
			return (auswahl & flag) != 0; //Überprüfung ob Flag gesetzt
		}
	}
}
