using System.Linq;
using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Das Verarbeitungsergebnis der Datenstelle; der Inhalt steht im Element <c>Inhalt</c> oder direkt im Ergebnis.
    /// </summary>
    internal sealed class Verarbeitungsergebnis : RvBeaElement, IVerarbeitungsergebnis
    {
        public Verarbeitungsergebnis(XElement element)
            : base(element)
        {
            var container = Child(nameof(Inhalt)) ?? element;
            Inhalt = container.Elements().Select(Create).FirstOrDefault(x => x != null) ?? new UnbekannterInhalt(null);
        }

        public IVerarbeitungsergebnisInhalt Inhalt { get; }

        private static IVerarbeitungsergebnisInhalt Create(XElement element)
        {
            switch (Normalize(element.Name.LocalName))
            {
                case "dateifehler":
                    return new Dateifehler(element);
                case "parserfehler":
                    return new ParserFehler(element);
                case "datensatzabweisung":
                    return new Datensatzabweisung(element);
                case "weiterleitungsbestaetigung":
                    return new Weiterleitungsbestaetigung(element);
                default:
                    return null;
            }
        }
    }
}
