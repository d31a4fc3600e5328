/*
 * Validates an XML document with Eric. It reads the version attribute of the first
 * Anmeldungssteuern element under Elster/DatenTeil/Nutzdatenblock/Nutzdaten and turns its first
 * four characters into an integer: for example, "201901" gives 2019 and the processing key
 * "LStA_2019". It then validates under that key and passes the outcome to EvaluateResult.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Quanedex.Elster.Eric;
using Eve.Exception;

namespace Eve.Elster
{
	public class ElsterAnmeldungValidation : ElsterDocumentValidation
	{
		public override void Validate(XDocument document)
		{
		    var Datenteil = XNamespace.Get("http://www.elster.de/elsterxml/schema/v11");
		    // First() throws when no such attribute exists, and Substring throws when the value is
		    // shorter than four characters.
		    var versionString = document.Elements(Datenteil + "Elster").Elements(Datenteil + "DatenTeil").Elements(Datenteil + "Nutzdatenblock").Elements(Datenteil + "Nutzdaten").Elements(Datenteil + "Anmeldungssteuern")
		        .Attributes("version").Select(x => x.Value).First();

		    var anmeldungVersion = XmlConvert.ToInt32(versionString.Substring(0, 4));

			using (var instance = Eric.StarteBearbeitung($"LStA_{anmeldungVersion}"))
			{
				EvaluateResult(instance.Validierung(document).Ausfuehren());
			}
		}
	}
}
