/*
 * Mutable protocol record describing one action on a transmission file, with IsValid telling
 * whether the fields needed for a complete entry are filled.
 */
using System;
using Quanedex.Entities;

namespace Eve.Uebertragung
{
    public class ProtokollEintrag
    {
        public DateTime Datum { get; set; }
        public string Aktion { get; set; }
        public string StatusText { get; set; }
        public bool TestMerker { get; set; }
        public string DateiNummer { get; set; }
        public string Antwort { get; set; }
        public string Annahmestelle { get; set; }
        public string BetriebsnummerAnnahmestelle { get; set; }
        public string AdresseAnnahmestelle { get; set; }
        public string Dateiname { get; set; }
        public bool? Quittiert { get; set; }
        public int? RecordMessageId { get; set; }
        public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel { get; set; }

        public bool IsValid
        {
            get
            {
                // Requires non-blank Aktion, Annahmestelle, BetriebsnummerAnnahmestelle,
                // Dateiname, DateiNummer and StatusText plus a RecordMessageId. Antwort,
                // AdresseAnnahmestelle, Quittiert and TestMerker are not checked.
                return !String.IsNullOrWhiteSpace(Aktion) &&
                       !String.IsNullOrWhiteSpace(Annahmestelle) &&
                       !String.IsNullOrWhiteSpace(BetriebsnummerAnnahmestelle) &&
                       !String.IsNullOrWhiteSpace(Dateiname) &&
                       !String.IsNullOrWhiteSpace(DateiNummer) &&
                       Datum != null &&
                       RecordMessageId != null &&
                       !String.IsNullOrWhiteSpace(StatusText);
            }
        }
    }
}
