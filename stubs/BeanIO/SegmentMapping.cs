// Stand-in for BeanIO: a record or a nested segment, i.e. a class whose fields and segments follow one another in a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BeanIO
{
    internal class SegmentMapping : MappingNode
    {
        // The class of the segment; null for an ignored segment, whose text is passed over.
        public Type Type { get; set; }

        // The property of the enclosing class that holds the segment (or the list of its repetitions); null for a record.
        public PropertyInfo Property { get; set; }

        public bool Optional { get; set; }

        // The segment repeats for as long as its rid fields match.
        public bool Unbounded { get; set; }

        // The property of the enclosing class that gives how often the segment repeats.
        public PropertyInfo CountProperty { get; set; }

        private bool IsList => Unbounded || CountProperty != null;

        public List<MappingNode> Children { get; } = new List<MappingNode>();

        // The length of the fields before the first segment: a line of the record must be at least that long.
        public int FixedLength
        {
            get
            {
                var cursor = 0;
                foreach (var fixedField in Children.TakeWhile(x => x is FieldMapping).Cast<FieldMapping>())
                    cursor = fixedField.Start(0, cursor) + fixedField.Length;
                return cursor;
            }
        }

        // Tells whether the segment starts at start: its leading rid fields match, or without any, the line goes on.
        public bool Matches(string line, int start)
        {
            var cursor = start;
            var hasRecordId = false;
            foreach (var child in Children)
            {
                var field = child as FieldMapping;
                if (field == null)
                    break;
                var at = field.Start(start, cursor);
                if (field.IsRecordId)
                {
                    if (!field.Matches(line, at))
                        return false;
                    hasRecordId = true;
                }
                cursor = at + field.Length;
            }
            return hasRecordId || start < line.Length;
        }

        public object ReadObject(string line, ref int cursor)
        {
            var start = cursor;
            var bean = Type == null ? null : Activator.CreateInstance(Type);
            foreach (var child in Children)
                child.Read(line, start, ref cursor, bean);
            return bean;
        }

        public void WriteObject(StringBuilder line, object bean)
        {
            var start = line.Length;
            foreach (var child in Children)
                child.Write(line, start, bean);
        }

        public override void Read(string line, int segmentStart, ref int cursor, object target)
        {
            if (!IsList)
            {
                if (Optional && !Matches(line, cursor))
                    return;
                var bean = ReadObject(line, ref cursor);
                Property?.SetValue(target, bean, null);
                return;
            }

            var list = (IList)Property.GetValue(target, null);
            var count = CountProperty == null ? int.MaxValue : (int)CountProperty.GetValue(target, null);
            for (var i = 0; i < count && (CountProperty != null || Matches(line, cursor)); i++)
                list.Add(ReadObject(line, ref cursor));
        }

        // An optional segment whose property holds another class (a sibling segment maps that one) is not written.
        public override void Write(StringBuilder line, int segmentStart, object source)
        {
            var value = source == null || Property == null ? null : Property.GetValue(source, null);
            if (IsList)
            {
                foreach (var item in (IEnumerable)value ?? new object[0])
                    WriteObject(line, item);
            }
            else if (!Optional || (value != null && Type.IsInstanceOfType(value)))
            {
                WriteObject(line, value);
            }
        }
    }
}
