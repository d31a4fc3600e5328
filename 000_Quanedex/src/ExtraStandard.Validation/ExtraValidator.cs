using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ExtraStandard.Validation
{
    /// <summary>
    /// Prüft den Aufbau einer serialisierten eXTra-1.4-Nachricht vor dem Versand.
    /// </summary>
    public abstract class ExtraValidator
    {
        protected static readonly XNamespace Components = "http://www.extra-standard.de/namespace/components/1";
        protected static readonly XNamespace Request = "http://www.extra-standard.de/namespace/request/1";
        protected static readonly XNamespace Messages = "http://www.extra-standard.de/namespace/message/1";

        protected ExtraValidator(ExtraMessageType messageType, ExtraTransportDirection direction, bool strict)
        {
            MessageType = messageType;
            Strict = strict;
        }

        /// <summary>Ruft die Art der Nachricht ab.</summary>
        public ExtraMessageType MessageType { get; }

        /// <summary>Ruft ab, ob auch die empfohlenen Angaben (Testkennzeichen, Absendername, Anwendung) verlangt werden.</summary>
        public bool Strict { get; }

        /// <summary>
        /// Prüft die Nachricht.
        /// </summary>
        /// <exception cref="XmlSchemaValidationException">Die Nachricht ist nicht wohlgeformt oder unvollständig.</exception>
        public void Validate(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw Fail("Die Nachricht ist leer.");
            }

            XDocument document;
            try
            {
                using (var reader = XmlReader.Create(new MemoryStream(data), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    document = XDocument.Load(reader);
                }
            }
            catch (XmlException ex)
            {
                throw new XmlSchemaValidationException($"Die Nachricht ({MessageType}) ist kein gültiges XML: {ex.Message}", ex, ex.LineNumber, ex.LinePosition);
            }

            ValidateMessage(document.Root);
        }

        /// <summary>
        /// Prüft das Wurzelelement der Nachricht je nach <see cref="MessageType"/>.
        /// </summary>
        protected abstract void ValidateMessage(XElement root);

        /// <summary>
        /// Prüft eine Transport-Anfrage: Version, Profil, Kopf mit Absender, Empfänger und Anfrageangaben,
        /// den Datentyp <paramref name="dataType"/> und einen Rumpf mit Inhalt.
        /// </summary>
        protected XElement ValidateTransport(XElement root, string dataType)
        {
            ExpectRoot(root, Request + "Transport");
            RequireAttribute(root, "version");
            RequireAttribute(root, "profile");

            var header = RequireElement(root, Request + "TransportHeader");
            RequireValue(RequireElement(RequireElement(header, Components + "Sender"), Components + "SenderID"));
            RequireValue(RequireElement(RequireElement(header, Components + "Receiver"), Components + "ReceiverID"));

            var details = RequireElement(header, Components + "RequestDetails");
            RequireValue(RequireElement(details, Components + "RequestID"));

            var timeStamp = details.Element(Components + "TimeStamp");
            if (timeStamp != null)
            {
                try
                {
                    XmlConvert.ToDateTime(timeStamp.Value, XmlDateTimeSerializationMode.RoundtripKind);
                }
                catch (FormatException)
                {
                    throw Fail($"Der Zeitstempel '{timeStamp.Value}' ist ungültig.");
                }
            }

            var actualDataType = details.Element(Components + "DataType")?.Value;
            if (dataType != null && actualDataType != dataType)
            {
                throw Fail($"Der Datentyp '{actualDataType}' passt nicht zur Nachricht {MessageType} (erwartet: '{dataType}').");
            }

            if (Strict)
            {
                RequireValue(RequireElement(header, Components + "TestIndicator"));
                RequireValue(RequireElement(RequireElement(details, Components + "Application"), Components + "Product"));
            }

            var body = RequireElement(root, Request + "TransportBody");
            if (!body.Elements().Any())
            {
                throw Fail("Der Rumpf (TransportBody) ist leer.");
            }

            return body;
        }

        /// <summary>
        /// Liefert die Nutzdaten (Data) eines Rumpfs.
        /// </summary>
        protected XElement RequireData(XElement body)
        {
            return RequireElement(body, Request + "Data");
        }

        /// <summary>
        /// Prüft binäre Nutzdaten (Base64CharSequence): vorhanden und gültig Base64-kodiert.
        /// </summary>
        protected void ValidateBinaryData(XElement data)
        {
            var sequence = RequireElement(data, Components + "Base64CharSequence");
            RequireValue(sequence);
            try
            {
                Convert.FromBase64String(sequence.Value);
            }
            catch (FormatException)
            {
                throw Fail("Die Nutzdaten (Base64CharSequence) sind nicht Base64-kodiert.");
            }
        }

        /// <summary>
        /// Liefert die XML-Nutzdaten (ElementSequence) mit dem Element <paramref name="name"/>.
        /// </summary>
        protected XElement RequireXmlData(XElement data, XName name)
        {
            return RequireElement(RequireElement(data, Components + "ElementSequence"), name);
        }

        /// <summary>
        /// Prüft eine Abfrage: Version und mindestens ein Argument, jedes mit Eigenschaft und Vergleichswert.
        /// </summary>
        protected void ValidateDataRequest(XElement dataRequest)
        {
            ExpectRoot(dataRequest, Messages + "DataRequest");
            RequireAttribute(dataRequest, "version");

            var arguments = RequireElement(dataRequest, Messages + "Query").Elements(Messages + "Argument").ToList();
            if (arguments.Count == 0)
            {
                throw Fail("Die Abfrage enthält keine Argumente.");
            }

            foreach (var argument in arguments)
            {
                var property = RequireAttribute(argument, "property");
                if (!argument.Elements().Any(x => x.Name.Namespace == Components))
                {
                    throw Fail($"Das Argument '{property}' enthält keinen Vergleichswert.");
                }
            }
        }

        /// <summary>
        /// Prüft eine Liste von Abfragen (mindestens eine) oder eine einzelne Abfrage.
        /// </summary>
        protected void ValidateDataRequestOrList(XElement root)
        {
            if (root.Name != Messages + "ListOfDataRequest")
            {
                ValidateDataRequest(root);
                return;
            }

            var requests = root.Elements(Messages + "DataRequest").ToList();
            if (requests.Count == 0)
            {
                throw Fail("Die Liste der Abfragen ist leer.");
            }

            requests.ForEach(ValidateDataRequest);
        }

        /// <summary>
        /// Prüft eine Empfangsbestätigung: benannte Wertemenge mit mindestens einem nicht leeren Wert.
        /// </summary>
        protected void ValidateConfirmationOfReceipt(XElement confirmation)
        {
            ExpectRoot(confirmation, Messages + "ConfirmationOfReceipt");
            var propertySet = RequireElement(confirmation, Messages + "PropertySet");
            RequireAttribute(propertySet, "name");

            var values = propertySet.Elements(Messages + "Value").ToList();
            if (values.Count == 0)
            {
                throw Fail("Die Empfangsbestätigung enthält keine Antwortkennung.");
            }

            values.ForEach(RequireValue);
        }

        protected XmlSchemaValidationException Fail(string message)
        {
            return new XmlSchemaValidationException(string.Format(CultureInfo.CurrentCulture, "Ungültige eXTra-Nachricht ({0}): {1}", MessageType, message));
        }

        private void ExpectRoot(XElement element, XName name)
        {
            if (element.Name != name)
            {
                throw Fail($"Erwartet wurde das Element '{name}', gefunden '{element.Name}'.");
            }
        }

        private XElement RequireElement(XElement parent, XName name)
        {
            var element = parent.Element(name);
            if (element == null)
            {
                throw Fail($"Im Element '{parent.Name.LocalName}' fehlt '{name.LocalName}'.");
            }

            return element;
        }

        private string RequireAttribute(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
            {
                throw Fail($"Im Element '{element.Name.LocalName}' fehlt das Attribut '{name}'.");
            }

            return attribute.Value;
        }

        private void RequireValue(XElement element)
        {
            if (string.IsNullOrWhiteSpace(element.Value))
            {
                throw Fail($"Das Element '{element.Name.LocalName}' ist leer.");
            }
        }
    }
}
