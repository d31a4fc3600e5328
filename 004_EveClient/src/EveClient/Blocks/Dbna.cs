using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbna : IBlock
    {
        #region Konstruktor

        private DBNA BaseValue { get; set; }

        public Dbna(DBNA value)
        {
            BaseValue = value;
        }
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Gibt an, ob zu diesem Objekt überhaupt Daten vorliegen.
        /// </summary>
        public bool IsBlock
        {
            get { return BaseValue != null; }
        }

        /// <summary>
        /// Der Block kommt immer nur einmal vor.
        /// </summary>
        public string Kennung
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KE;
            }
        }

        /// <summary>
        /// Familienname(d. h. Nachname) des Beschäftigten.
        /// </summary>
        public string FamilienName
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.FMNA;
            }
        }

        /// <summary>
        /// Vorname des Beschäftigten.
        /// </summary>
        public string Vorname
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.VONA;
            }
        }

        /// <summary>
        /// Vorsatzwort des Beschäftigten.
        /// </summary>
        public string VorsatzWort
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.VOSA;
            }
        }

        /// <summary>
        /// Namenszusatz des Beschäftigten.
        /// </summary>
        public string Namenszusatz
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.NAZU;
            }
        }

        /// <summary>
        /// Titel des Beschäftigten.
        /// </summary>
        public string Titel
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.TITEL;
            }
        }
        #endregion

    }
}
