/*
 * Immutable pair of a yes/no answer (Moeglich) and a reason text (Grund), both fixed at
 * construction.
 */
namespace Eve.Uebertragung
{
    public class InfoErneuteBereitstellung
    {
        public InfoErneuteBereitstellung(bool moeglich, string grund)
        {
            Moeglich = moeglich;
            Grund = grund;
        }

        public bool Moeglich { get; private set; }
        public string Grund { get; private set; }
    }
}
