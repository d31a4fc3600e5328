// Stand-in for BeanIO (StreamFactory): reads and writes fixed-length records, one per line, driven by an XML mapping.
//
// Mapping format (element names are matched without their XML namespace):
//
//   <beanio>
//     <stream name="super-message" format="fixedlength">
//       <record name="VOSZ-v01" class="Full.Type.Name[, Assembly]">
//         <field name="KE" length="4" rid="true" literal="VOSZ" />
//         <field name="Filler" length="2" ignore="true" />
//         <field name="Anzahl" length="6" padding="0" justify="right" />
//         <field name="Datum" position="12" length="8" format="yyyyMMdd" />
//         <segment name="DBNA" minOccurs="0">
//           <field name="KE" length="4" rid="true" literal="DBNA" />
//           <field name="FMNA" length="30" />
//         </segment>
//       </record>
//     </stream>
//   </beanio>
//
// stream:  name (used by CreateReader/CreateWriter); format, if given, must be "fixedlength".
// record:  name (the reader's RecordName), class (resolved with Type.GetType, else searched in the loaded assemblies).
//          A line is read as the first record of the stream whose rid fields all match; a bean is written with the
//          record whose class is the bean's type.
// field:   name = public property of the enclosing class (none when ignore="true"); length; position (optional,
//          0-based from the start of the enclosing record or segment, otherwise the field follows the one before);
//          rid="true" with literal = identifying value; literal is also written when the property is null;
//          padding (one character, default blank) and justify ("left", default, or "right").
//          The text is converted to the property type: string (empty gives null), enums (by name or number), DateTime
//          (ParseExact with format if given) and the other convertible types, nullable or not, in the invariant
//          culture; an empty non-string field gives null or the type's default. Writing uses format as the .NET
//          format string (e.g. "yyyyMMdd" for dates, "D" for enums as numbers); a text longer than length is an error.
// segment: name = property holding a nested object (class defaults to the property type) whose fields follow in
//          the line; with minOccurs="0" it is read only when its rid fields match where it would start (or, without
//          rid fields, when the line goes on), else the property stays null, and a null one is not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace BeanIO
{
    public class StreamFactory
    {
        private readonly Dictionary<string, List<SegmentMapping>> _streams = new Dictionary<string, List<SegmentMapping>>();

        private StreamFactory()
        {
        }

        public static StreamFactory NewInstance()
        {
            return new StreamFactory();
        }

        public void Load(Stream input)
        {
            var root = XDocument.Load(input).Root;
            foreach (var stream in root.Elements().Where(x => x.Name.LocalName == "stream"))
            {
                var format = (string)stream.Attribute("format");
                if (format != null && format != "fixedlength")
                    throw new NotSupportedException("Only fixedlength streams are supported, not " + format + ".");
                _streams[Required(stream, "name")] = stream.Elements()
                    .Where(x => x.Name.LocalName == "record")
                    .Select(x => LoadSegment(x, ResolveType(Required(x, "class")), null))
                    .ToList();
            }
        }

        public BeanReader CreateReader(string name, TextReader reader)
        {
            return new BeanReader(GetRecords(name), reader);
        }

        public BeanWriter CreateWriter(string name, TextWriter writer)
        {
            return new BeanWriter(GetRecords(name), writer);
        }

        private List<SegmentMapping> GetRecords(string name)
        {
            if (!_streams.TryGetValue(name, out var records))
                throw new ArgumentException("No stream named '" + name + "' is loaded.", nameof(name));
            return records;
        }

        private static SegmentMapping LoadSegment(XElement element, Type type, PropertyInfo property)
        {
            var segment = new SegmentMapping
            {
                Name = Required(element, "name"),
                Type = type,
                Property = property,
                Optional = (string)element.Attribute("minOccurs") == "0",
            };
            foreach (var child in element.Elements())
            {
                var name = Required(child, "name");
                if (child.Name.LocalName == "segment")
                {
                    var childProperty = GetProperty(type, name);
                    var className = (string)child.Attribute("class");
                    segment.Children.Add(LoadSegment(child, className == null ? childProperty.PropertyType : ResolveType(className), childProperty));
                }
                else if (child.Name.LocalName == "field")
                {
                    var position = (string)child.Attribute("position");
                    var padding = (string)child.Attribute("padding");
                    segment.Children.Add(new FieldMapping
                    {
                        Name = name,
                        Property = (string)child.Attribute("ignore") == "true" ? null : GetProperty(type, name),
                        Position = position == null ? (int?)null : int.Parse(position),
                        Length = int.Parse(Required(child, "length")),
                        Literal = (string)child.Attribute("literal"),
                        IsRecordId = (string)child.Attribute("rid") == "true",
                        Format = (string)child.Attribute("format"),
                        Padding = string.IsNullOrEmpty(padding) ? ' ' : padding[0],
                        RightJustified = (string)child.Attribute("justify") == "right",
                    });
                }
                else
                {
                    throw new InvalidDataException("Unknown mapping element <" + child.Name.LocalName + "> in '" + segment.Name + "'.");
                }
            }
            return segment;
        }

        private static string Required(XElement element, string attribute)
        {
            return (string)element.Attribute(attribute)
                ?? throw new InvalidDataException("<" + element.Name.LocalName + "> lacks the attribute '" + attribute + "'.");
        }

        private static PropertyInfo GetProperty(Type type, string name)
        {
            return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new InvalidDataException(type.FullName + " has no property '" + name + "'.");
        }

        private static Type ResolveType(string name)
        {
            return Type.GetType(name)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(name)).FirstOrDefault(x => x != null)
                ?? throw new TypeLoadException("The class '" + name + "' of the mapping cannot be found.");
        }
    }
}
