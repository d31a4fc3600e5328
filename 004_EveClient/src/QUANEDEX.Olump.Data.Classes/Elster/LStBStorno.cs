/*
 * Holds the data of a cancellation together with the data of the submission it refers to, as plain
 * settable properties with no logic. The IDs, file numbers and creation times come in
 * Storno/Ursprung pairs. Next to them sit the period, employer, tax office and employee fields.
 * The two Gefunden flags record whether each side of the pair was found.
 */
namespace QUANEDEX.Olump.Data.Classes.Elster
{
    using System;

    public class LStBStorno
    {
        /// <summary>
        /// This value is fixed for every instance and has no setter, so it cannot be changed per
        /// object.
        /// </summary>
        public int ReportVersion
        {
            get
            {
                return 201701;
            }
        }

        public int Jahr { get; set; }

        public string StornoId { get; set; }

        public string UrsprungId { get; set; }

        public string DateinummerStorno { get; set; }

        public string DateinummerUrsprung { get; set; }

        public DateTime? ErstelltStorno { get; set; }

        public DateTime? ErstelltUrsprung { get; set; }

        public DateTime? Von { get; set; }

        public DateTime? Bis { get; set; }

        public string FirmaName { get; set; }

        public string FirmaStr { get; set; }

        public string FirmaPLZ { get; set; }

        public string FirmaOrt { get; set; }

        public string FinanzamtBufa { get; set; }

        public string Finanzamt { get; set; }

        public string ClientNumber { get; set; }

        /// <summary>
        /// This flag is stored separately from ClientNumber. Nothing in this class keeps the two
        /// consistent.
        /// </summary>
        public bool IsClientNumber { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Personalnummer { get; set; }

        public string Titel { get; set; }

        public string Namevorsatz { get; set; }

        public string Namezusatz { get; set; }

        public string Strasse { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Land { get; set; }

        public DateTime? Geburtsdatum { get; set; }

        public string Etin { get; set; }

        public string IdNr { get; set; }

        public string Ordnungsmerkmal { get; set; }

        public bool UrsprungGefunden { get; set; }

        public bool StornoGefunden { get; set; }
    }
}
