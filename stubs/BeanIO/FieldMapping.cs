// Stand-in for BeanIO: a fixed-length field, converted between its padded text and the type of its property.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace BeanIO
{
    internal class FieldMapping : MappingNode
    {
        // The property the field is read into; null for an ignored field.
        public PropertyInfo Property { get; set; }

        public int? Position { get; set; }

        public int Length { get; set; }

        public string Literal { get; set; }

        public bool IsRecordId { get; set; }

        public string Format { get; set; }

        public char Padding { get; set; }

        public bool RightJustified { get; set; }

        public int Start(int segmentStart, int cursor)
        {
            return Position.HasValue ? segmentStart + Position.Value : cursor;
        }

        public bool Matches(string line, int at)
        {
            return Literal == null || Cut(line, at) == Pad(Literal);
        }

        public override void Read(string line, int segmentStart, ref int cursor, object target)
        {
            var at = Start(segmentStart, cursor);
            cursor = at + Length;
            if (Property != null)
                Property.SetValue(target, Parse(Cut(line, at)), null);
        }

        public override void Write(StringBuilder line, int segmentStart, object source)
        {
            if (Position.HasValue)
            {
                var at = segmentStart + Position.Value;
                if (line.Length > at)
                    throw new InvalidDataException("The field '" + Name + "' at position " + Position + " overlaps the field before it.");
                line.Append(' ', at - line.Length);
            }
            var value = source == null || Property == null ? null : Property.GetValue(source, null);
            line.Append(Pad(value == null ? Literal ?? string.Empty : ToText(value)));
        }

        // The field's text; a line that ends early counts as padded.
        private string Cut(string line, int at)
        {
            return at >= line.Length ? Pad(string.Empty) : Pad(line.Substring(at, Math.Min(Length, line.Length - at)));
        }

        private string Pad(string text)
        {
            if (text.Length > Length)
                throw new InvalidDataException("The value '" + text + "' is longer than the " + Length + " characters of the field '" + Name + "'.");
            return RightJustified ? text.PadLeft(Length, Padding) : text.PadRight(Length, Padding);
        }

        private object Parse(string text)
        {
            var propertyType = Property.PropertyType;
            var type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (type == typeof(string))
            {
                var value = RightJustified ? text.TrimStart(Padding) : text.TrimEnd(Padding);
                return value.Length == 0 ? null : value;
            }

            text = text.Trim();
            if (text.Length == 0)
                return propertyType.IsValueType && type == propertyType ? Activator.CreateInstance(type) : null;
            try
            {
                if (type.IsEnum)
                    return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                        ? Enum.ToObject(type, number)
                        : Enum.Parse(type, text, true);
                if (type == typeof(DateTime))
                    return Format == null
                        ? DateTime.Parse(text, CultureInfo.InvariantCulture)
                        : DateTime.ParseExact(text, Format, CultureInfo.InvariantCulture);
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
            {
                throw new InvalidDataException("The field '" + Name + "' holds '" + text + "', which is no " + type.Name + ".", ex);
            }
        }

        private string ToText(object value)
        {
            return Format != null && value is IFormattable formattable
                ? formattable.ToString(Format, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
