using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Eine gelesene rvBEA-Datei. Die Fachdaten sind die Elemente neben Vorlaufsatz, Kommunikationsdaten und Nachlaufsatz
    /// (bzw. die Elemente in <c>Fachdaten</c>, wenn die Datei sie darin zusammenfasst).
    /// </summary>
    internal sealed class RvBeaDokument : RvBeaElement, IRvBea
    {
        public RvBeaDokument(XElement root)
            : base(root)
        {
            Vorlaufsatz = new RvBeaDatenbaustein(Child(nameof(Vorlaufsatz)));
            var kommunikationsdaten = Child(nameof(Kommunikationsdaten));
            Kommunikationsdaten = kommunikationsdaten == null ? null : new RvBeaDatenbaustein(kommunikationsdaten);

            var records = Children(nameof(Fachdaten)).SelectMany(x => x.Elements()).ToList();
            if (records.Count == 0)
            {
                records = root.Elements()
                    .Where(x => !IsNamed(x, nameof(Vorlaufsatz)) && !IsNamed(x, nameof(Kommunikationsdaten)) && !IsNamed(x, "Nachlaufsatz"))
                    .ToList();
            }

            Fachdaten = records.Select(CreateFachdaten).ToList();
        }

        public IVorlaufsatz Vorlaufsatz { get; }

        public IKommunikationsdaten Kommunikationsdaten { get; }

        public IReadOnlyList<IRvBeaFachdaten> Fachdaten { get; }

        private static IRvBeaFachdaten CreateFachdaten(XElement element)
        {
            switch (Normalize(element.Name.LocalName))
            {
                case "a1antragentsendung":
                    return new A1AntragEntsendung(element);
                case "a1ausnahmevereinbarung":
                    return new A1Ausnahmevereinbarung(element);
                case "a1bewilligung":
                    return new A1Bewilligung(element);
                case "a1ablehnung":
                    return new A1Ablehnung(element);
                case "anforderung":
                    return new Anforderung(element);
                case "verarbeitungsergebnis":
                    return new Verarbeitungsergebnis(element);
                default:
                    return new UnbekannteFachdaten(element);
            }
        }
    }
}
