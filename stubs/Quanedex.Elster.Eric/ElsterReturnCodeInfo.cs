// Stand-in for Quanedex.Elster.Eric (ElsterReturnCodeInfo): the evaluation of a return code of the ELSTER server's
// answer (0 = fehlerfrei).
using System.Collections.Generic;
using System.Linq;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Auswertung eines Rückgabecodes der Serverantwort.
    /// </summary>
    public class ElsterReturnCodeInfo
    {
        /// <summary>
        /// Wertet die Rückgabe aus; fehlt sie, gilt die Antwort als fehlerhaft.
        /// </summary>
        /// <param name="rueckgabe">Rückgabe aus TransferHeader oder NutzdatenHeader.</param>
        public ElsterReturnCodeInfo(EricRueckgabe rueckgabe)
        {
            if (rueckgabe == null)
            {
                Code = -1;
                Text = "Die Antwort des ELSTER-Servers enthält keinen Rückgabecode.";
                return;
            }
            Code = rueckgabe.Code;
            Text = string.IsNullOrWhiteSpace(rueckgabe.Text) ? $"Rückgabecode {rueckgabe.Code}" : rueckgabe.Text;
        }

        /// <summary>
        /// Rückgabecode.
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Rückgabetext.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gibt an, ob der Code einen Fehler meldet.
        /// </summary>
        public bool IsError => Code != 0;

        /// <summary>
        /// Wertet mehrere Rückgaben aus.
        /// </summary>
        /// <param name="fehler">Die Rückgaben (<c>null</c> ergibt keine).</param>
        /// <param name="nurFehler">Nur die Rückgaben liefern, die einen Fehler melden.</param>
        public static IEnumerable<ElsterReturnCodeInfo> FromErrors(IEnumerable<EricRueckgabe> fehler, bool nurFehler)
        {
            var infos = (fehler ?? Enumerable.Empty<EricRueckgabe>()).Select(x => new ElsterReturnCodeInfo(x));
            return nurFehler ? infos.Where(x => x.IsError) : infos;
        }
    }
}
