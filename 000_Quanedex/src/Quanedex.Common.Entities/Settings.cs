using System;
using System.Globalization;

namespace Quanedex.Common.Entities
{
    /// <summary>
    /// Ein Eintrag des Einstellungsspeichers: ein Wert unter einem Schlüssel in einem Pfad (z. B. "Modules/Lohn").
    /// Der Wert wird als Text mit seinem Typ gespeichert, Bytefolgen als Binärwert.
    /// </summary>
    public class Settings
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der Pfad, in dem der Eintrag steht.
        /// </summary>
        public virtual string Path { get; set; }

        /// <summary>
        /// Der Schlüssel des Eintrags innerhalb seines Pfades.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Der Typ des Wertes (bei Typen aus mscorlib der volle Name, sonst der assemblyqualifizierte Name);
        /// <c>null</c> steht für einen Text.
        /// </summary>
        public virtual string ValueType { get; set; }

        /// <summary>
        /// Der Wert als Text (invariante Kultur, Datumswerte im Roundtrip-Format).
        /// </summary>
        public virtual string TextValue { get; set; }

        /// <summary>
        /// Der Wert, wenn er eine Bytefolge ist.
        /// </summary>
        public virtual byte[] BinaryValue { get; set; }

        /// <summary>
        /// Der vollständige Pfad des Eintrags (Pfad und Schlüssel).
        /// </summary>
        public virtual string FullPath => GetFullPath(Path, Key);

        /// <summary>
        /// Der Wert in seinem gespeicherten Typ.
        /// </summary>
        public virtual object Value
        {
            get
            {
                if (BinaryValue != null)
                {
                    return BinaryValue;
                }

                var type = string.IsNullOrEmpty(ValueType) ? null : Type.GetType(ValueType, false);
                if (type == null || type == typeof(string))
                {
                    return TextValue;
                }

                return DConfiguration.ConvertToTargetType(TextValue, type);
            }
        }

        /// <summary>
        /// Setzt den Wert als Text und merkt sich seinen Typ.
        /// </summary>
        public virtual void SetValue(object value)
        {
            var type = value?.GetType();
            ValueType = type == null ? null : type.Assembly == typeof(object).Assembly ? type.FullName : type.AssemblyQualifiedName;
            TextValue = value == null ? null
                : value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Liefert den vollständigen Pfad eines Eintrags: Pfad und Schlüssel, durch "/" getrennt.
        /// </summary>
        public static string GetFullPath(string path, string key)
        {
            return string.IsNullOrEmpty(path) || path.EndsWith("/", StringComparison.Ordinal)
                ? path + key
                : path + "/" + key;
        }
    }
}
