// Stand-in for BeanIO: a record or a nested segment, i.e. a class whose fields and segments follow one another in a line.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace BeanIO
{
    internal class SegmentMapping : MappingNode
    {
        public Type Type { get; set; }

        // The property of the enclosing class that holds the segment; null for a record.
        public PropertyInfo Property { get; set; }

        public bool Optional { get; set; }

        public List<MappingNode> Children { get; } = new List<MappingNode>();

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
            var bean = Activator.CreateInstance(Type);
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
            if (Optional && !Matches(line, cursor))
                return;
            Property.SetValue(target, ReadObject(line, ref cursor), null);
        }

        public override void Write(StringBuilder line, int segmentStart, object source)
        {
            var bean = source == null ? null : Property.GetValue(source, null);
            if (bean == null && Optional)
                return;
            WriteObject(line, bean);
        }
    }
}
