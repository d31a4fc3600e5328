// Stand-in for BeanIO: a fixed-length field, converted between its padded text and the type of its property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NodaTime;
using NodaTime.Text;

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

        // The property of the enclosing class that gives how often a repeated field stands in the line; null for a single field.
        public PropertyInfo CountProperty { get; set; }

        // The type of one value: the property type, or the item type of a repeated field's list.
        private Type ValueType => CountProperty == null ? Property.PropertyType : Property.PropertyType.GetGenericArguments()[0];

        public int Start(int segmentStart, int cursor)
        {
            return Position.HasValue ? segmentStart + Position.Value : cursor;
        }

        public bool Matches(string line, int at)
        {
            return Literal == null || Cut(line, at) == Pad(Literal, Padding);
        }

        // Numbers and enums are zero-filled from the left, as fixed-length numeric fields are, unless the mapping says otherwise.
        public void SetDefaults(string padding, string justify)
        {
            var type = Property == null ? null : Nullable.GetUnderlyingType(ValueType) ?? ValueType;
            var numeric = type != null && (type.IsEnum || (type.IsPrimitive && type != typeof(bool) && type != typeof(char)) || type == typeof(decimal));
            Padding = string.IsNullOrEmpty(padding) ? (numeric ? '0' : ' ') : padding[0];
            RightJustified = justify == null ? numeric : justify == "right";
        }

        public override void Read(string line, int segmentStart, ref int cursor, object target)
        {
            var at = Start(segmentStart, cursor);
            if (CountProperty == null)
            {
                cursor = at + Length;
                if (Property != null)
                    Property.SetValue(target, Parse(Cut(line, at), ValueType), null);
                return;
            }

            var list = (IList)Property.GetValue(target, null);
            for (var i = (int)CountProperty.GetValue(target, null); i > 0; i--, at += Length)
                list.Add(Parse(Cut(line, at), ValueType));
            cursor = at;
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
            var values = CountProperty == null ? new[] { value } : ((IEnumerable)value ?? new object[0]).Cast<object>();
            foreach (var item in values)
                line.Append(item == null ? Pad(Literal ?? string.Empty, Literal == null ? ' ' : Padding) : Pad(ToText(item), Padding));
        }

        // The field's text; a line that ends early counts as padded.
        private string Cut(string line, int at)
        {
            return at >= line.Length ? new string(' ', Length) : line.Substring(at, Math.Min(Length, line.Length - at)).PadRight(Length);
        }

        private string Pad(string text, char padding)
        {
            if (text.Length > Length)
                throw new InvalidDataException("The value '" + text + "' is longer than the " + Length + " characters of the field '" + Name + "'.");
            return RightJustified ? text.PadLeft(Length, padding) : text.PadRight(Length, padding);
        }

        // The format of a date by the length of its field: year and month, date, time to the second or to the microsecond.
        private string DateFormat => Format ?? (Length == 6 ? "yyyyMM" : Length == 14 ? "yyyyMMddHHmmss" : Length == 20 ? "yyyyMMddHHmmssffffff" : "yyyyMMdd");

        // J/N unless the mapping gives the true and false texts as format, e.g. "1/0".
        private string[] BoolTexts => (Format ?? "J/N").Split('/');

        private object Parse(string text, Type valueType)
        {
            var type = Nullable.GetUnderlyingType(valueType) ?? valueType;
            if (type == typeof(string))
            {
                var value = RightJustified ? text.TrimStart(Padding) : text.TrimEnd(Padding);
                return value.Length == 0 ? null : value;
            }

            text = text.Trim();
            // An empty date is blank or all zeros.
            var isDate = type == typeof(DateTime) || type == typeof(LocalDate) || type == typeof(LocalDateTime);
            if (text.Length == 0 || (isDate && text.Trim('0').Length == 0))
                return valueType.IsValueType && type == valueType ? Activator.CreateInstance(type) : null;
            try
            {
                if (type.IsEnum)
                    return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                        ? Enum.ToObject(type, number)
                        : Enum.Parse(type, text, true);
                if (type == typeof(bool))
                    return text == BoolTexts[0] ? true : text == BoolTexts[1] ? false : throw new FormatException();
                if (type == typeof(DateTime))
                    return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
                if (type == typeof(LocalDate))
                    return LocalDatePattern.CreateWithInvariantCulture(DateFormat).Parse(text).Value;
                if (type == typeof(LocalDateTime))
                    return LocalDateTimePattern.CreateWithInvariantCulture(DateFormat).Parse(text).Value;
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is UnparsableValueException)
            {
                throw new InvalidDataException("The field '" + Name + "' holds '" + text + "', which is no " + type.Name + ".", ex);
            }
        }

        private string ToText(object value)
        {
            switch (value)
            {
                case bool flag:
                    return BoolTexts[flag ? 0 : 1];
                case Enum _:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case DateTime _:
                case LocalDate _:
                case LocalDateTime _:
                    return ((IFormattable)value).ToString(DateFormat, CultureInfo.InvariantCulture);
                default:
                    return Format != null && value is IFormattable formattable
                        ? formattable.ToString(Format, CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
