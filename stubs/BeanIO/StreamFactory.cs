// Stand-in for BeanIO (StreamFactory): reads and writes fixed-length records, one per line, driven by an XML mapping.
//
// Mapping format (element names are matched without their XML namespace):
//
//   <beanio>
//     <template name="DBNA">
//       <field name="KE" length="4" rid="true" literal="DBNA" />
//       <field name="FMNA" length="30" />
//     </template>
//     <stream name="super-message" format="fixedlength">
//       <record name="VOSZ-v01" class="Full.Type.Name[, Assembly]">
//         <field name="KE" length="4" rid="true" literal="VOSZ" />
//         <field name="Filler" length="2" ignore="true" />
//         <field name="Anzahl" length="6" />
//         <field name="Datum" position="12" length="8" />
//         <segment name="DBNA" minOccurs="0"><include template="DBNA" /></segment>
//         <segment name="DBFE" minOccurs="0" maxOccurs="unbounded">...</segment>
//       </record>
//     </stream>
//   </beanio>
//
// template: a named group of fields and segments; <include template="..."/> stands for them wherever it stands.
// stream:  name (used by CreateReader/CreateWriter); format, if given, must be "fixedlength".
// record:  name (the reader's RecordName), class (resolved with Type.GetType, else searched in the loaded assemblies).
//          A line is read as the first record of the stream whose rid fields all match; a line shorter than the
//          record's fields before its first segment is an error. A bean is written with the record whose class is
//          the bean's type.
// field:   name = public property of the enclosing class (none when ignore="true"); length; position (optional,
//          0-based from the start of the enclosing record or segment, otherwise the field follows the one before);
//          rid="true" with literal = identifying value; literal is also written when the property is null;
//          padding (one character) and justify ("left" or "right"): numbers and enums default to "0" and right,
//          the rest to blank and left; a null value is written as blanks; occursRef = an int property read before,
//          which tells how often the field repeats into a list property.
//          The text is converted to the property type: string (empty gives null), enums (by number or name, written
//          as number), bool (format "true/false" texts, default "J/N"), DateTime and NodaTime LocalDate/LocalDateTime
//          (format, by default from the length: 6 yyyyMM, 8 yyyyMMdd, 14 yyyyMMddHHmmss, 20 yyyyMMddHHmmssffffff;
//          blank or all zeros is empty) and the other convertible types, nullable or not, in the invariant culture;
//          an empty non-string field gives null or the type's default. A text longer than length is an error.
// segment: name = property holding a nested object (class defaults to the property type) whose fields follow in
//          the line; ignore="true" passes over its text (no property); with minOccurs="0" it is read only when its
//          rid fields match where it would start (or, without rid fields, when the line goes on), else the property
//          stays null, and a null one, or one of another class than the segment's, is not written. A list property
//          takes repetitions: maxOccurs="unbounded" reads them while the rid fields match, occursRef="N" reads as
//          many as the int property N, read before, says.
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
        private readonly Dictionary<string, XElement> _templates = new Dictionary<string, XElement>();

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
            foreach (var template in root.Elements().Where(x => x.Name.LocalName == "template"))
                _templates[Required(template, "name")] = template;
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

        private SegmentMapping LoadSegment(XElement element, Type type, PropertyInfo enclosing)
        {
            var segment = new SegmentMapping
            {
                Name = Required(element, "name"),
                Type = type,
                Property = enclosing,
                Optional = (string)element.Attribute("minOccurs") == "0",
                Unbounded = (string)element.Attribute("maxOccurs") == "unbounded",
            };
            foreach (var child in Expand(element))
            {
                var name = Required(child, "name");
                var ignore = type == null || (string)child.Attribute("ignore") == "true";
                var property = ignore ? null : GetProperty(type, name);
                var occursRef = (string)child.Attribute("occursRef");
                var count = occursRef == null ? null : GetProperty(type, occursRef);
                if (child.Name.LocalName == "segment")
                {
                    var className = (string)child.Attribute("class");
                    var childType = ignore ? null
                        : className != null ? ResolveType(className)
                        : property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0]
                        : property.PropertyType;
                    var childSegment = LoadSegment(child, childType, property);
                    childSegment.CountProperty = count;
                    segment.Children.Add(childSegment);
                }
                else if (child.Name.LocalName == "field")
                {
                    var position = (string)child.Attribute("position");
                    var field = new FieldMapping
                    {
                        Name = name,
                        Property = property,
                        CountProperty = count,
                        Position = position == null ? (int?)null : int.Parse(position),
                        Length = int.Parse(Required(child, "length")),
                        Literal = (string)child.Attribute("literal"),
                        IsRecordId = (string)child.Attribute("rid") == "true",
                        Format = (string)child.Attribute("format"),
                    };
                    field.SetDefaults((string)child.Attribute("padding"), (string)child.Attribute("justify"));
                    segment.Children.Add(field);
                }
                else
                {
                    throw new InvalidDataException("Unknown mapping element <" + child.Name.LocalName + "> in '" + segment.Name + "'.");
                }
            }
            return segment;
        }

        // The children of an element, with each <include> replaced by the children of its template.
        private IEnumerable<XElement> Expand(XElement element)
        {
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName != "include")
                {
                    yield return child;
                    continue;
                }

                var name = Required(child, "template");
                if (!_templates.TryGetValue(name, out var template))
                    throw new InvalidDataException("<include> names the unknown template '" + name + "'.");
                foreach (var included in Expand(template))
                    yield return included;
            }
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
