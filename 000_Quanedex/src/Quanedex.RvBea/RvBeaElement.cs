using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Basis der gelesenen Teile einer rvBEA-Datei: ein Feld heißt wie sein XML-Element (ohne Namensraum,
    /// Groß-/Kleinschreibung und Unterstriche werden nicht unterschieden).
    /// </summary>
    internal abstract class RvBeaElement
    {
        private static readonly string[] DateFormats = { "yyyyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss", "yyyy-MM-ddTHH:mm:ss" };

        /// <param name="element">Das Element oder null, wenn es in der Datei fehlt (alle Felder sind dann null).</param>
        protected RvBeaElement(XElement element)
        {
            Element = element;
        }

        /// <summary>Ruft das gelesene Element ab (null, wenn es fehlt).</summary>
        protected XElement Element { get; }

        /// <summary>Liefert, ob <paramref name="element"/> den Namen <paramref name="name"/> hat.</summary>
        internal static bool IsNamed(XElement element, string name)
        {
            return Normalize(element.Name.LocalName) == Normalize(name);
        }

        internal static string Normalize(string name)
        {
            return name.Replace("_", string.Empty).Replace("-", string.Empty).ToLowerInvariant();
        }

        /// <summary>Liefert das erste Unterelement mit dem Namen <paramref name="name"/> oder null.</summary>
        protected XElement Child([CallerMemberName] string name = null)
        {
            return Children(name).FirstOrDefault();
        }

        /// <summary>Liefert alle Unterelemente mit dem Namen <paramref name="name"/>.</summary>
        protected IEnumerable<XElement> Children([CallerMemberName] string name = null)
        {
            return Element?.Elements().Where(x => IsNamed(x, name)) ?? Enumerable.Empty<XElement>();
        }

        /// <summary>Liefert den Text des Unterelements <paramref name="name"/> oder null, wenn es fehlt.</summary>
        protected string Text([CallerMemberName] string name = null)
        {
            return Child(name)?.Value;
        }

        /// <summary>Liefert das Datum im Unterelement <paramref name="name"/> (<see cref="DateTime.MinValue"/>, wenn es fehlt).</summary>
        protected DateTime Date([CallerMemberName] string name = null)
        {
            var text = Text(name)?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return DateTime.MinValue;
            }

            return DateTime.ParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
