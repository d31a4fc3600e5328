// Stand-in for Quanedex.Elster.Eric (EricRueckgabe): a return code (RC/Rueckgabe) of the ELSTER server's answer.
using System.Xml;
using System.Xml.Linq;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Rückgabecode und -text aus dem TransferHeader oder einem NutzdatenHeader der Serverantwort.
    /// </summary>
    public class EricRueckgabe
    {
        public EricRueckgabe(int code, string text)
        {
            Code = code;
            Text = text;
        }

        /// <summary>
        /// Rückgabecode (0 = fehlerfrei).
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Rückgabetext.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Liest die Rückgabe (<c>RC/Rueckgabe</c>) eines Headers.
        /// </summary>
        internal static EricRueckgabe Lese(XElement header)
        {
            var rueckgabe = header?.Element(Eric.ElsterNamespace + "RC")?.Element(Eric.ElsterNamespace + "Rueckgabe");
            if (rueckgabe == null)
                return null;
            return new EricRueckgabe(
                XmlConvert.ToInt32((string)rueckgabe.Element(Eric.ElsterNamespace + "Code")),
                (string)rueckgabe.Element(Eric.ElsterNamespace + "Text"));
        }

        /// <summary>
        /// Erstellt das Element <c>RC</c> mit der Rückgabe.
        /// </summary>
        internal XElement ToXml()
        {
            var ns = Eric.ElsterNamespace;
            return new XElement(ns + "RC",
                new XElement(ns + "Rueckgabe",
                    new XElement(ns + "Code", Code),
                    new XElement(ns + "Text", Text)));
        }
    }
}
