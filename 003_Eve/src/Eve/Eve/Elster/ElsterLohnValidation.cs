/*
 * Validates any document under the fixed Eric processing key "ElsterLohn" and disposes the
 * processing instance after EvaluateResult has checked the outcome.
 */
using Quanedex.Elster.Eric;
using Eve.Exception;
using System.Xml.Linq;

namespace Eve.Elster
{
    public class ElsterLohnValidation : ElsterDocumentValidation
    {
		public override void Validate(XDocument document)
        {
            using (var instance = Eric.StarteBearbeitung("ElsterLohn"))
            {
                EvaluateResult(instance.Validierung(document).Ausfuehren());
            }
        }
    }
}
