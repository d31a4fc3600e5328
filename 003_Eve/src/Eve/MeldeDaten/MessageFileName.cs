/*
 * Parses and builds message file names made of a test flag (E or T), a method code of two to four
 * letters or digits, a seven-digit file number and an optional extension. A parsed name keeps the
 * full input in Name and maps the method code to the enum, falling back to DEUEV. A name built
 * from values takes its Name from NameWithoutExtension.
 */
using System;
using System.Text.RegularExpressions;
using Quanedex.Entities;

namespace Eve.MeldeDaten
{
    public class MessageFileName
    {

        /// <summary>
        /// The method group is lazy, so it takes the fewest characters that still leave exactly
        /// seven digits before the optional extension or the end. In "EAB12345678" the method is
        /// "AB1" and the number is "2345678".
        /// </summary>
        static readonly Regex _meldedateiname = new Regex(@"^(?<test>[ET])(?<method>[A-Z0-9]{2,4}?)(?<number>[0-9]{7})(?<extension>\.[0-9a-zA-Z]*)?$", RegexOptions.IgnoreCase);


        public MessageFileName(bool istTest, EveMeldeDatenVerfahrensKuerzel method, int dateinummer)
        {
            IsTest = istTest;
            Method = method.ToString();
            // Number is not padded here, so 12 gives "12" while NameWithoutExtension writes
            // "0000012".
            Number = dateinummer.ToString();
            IntNumber = dateinummer;
            Extension = string.Empty;
            MethodEnum = method;
            Name = NameWithoutExtension;
        }


        MessageFileName(bool isTest, string method, string number, string extension, string name)
        {
            IsTest = isTest;
            Method = method;
            Number = number;
            // The number group always holds exactly seven digits, so it fits in an int.
            IntNumber = Convert.ToInt32(number, 10);
            Extension = extension;
            Name = name;

            // Method text that does not parse, or that parses to Unknown, is mapped to DEUEV,
            // while Method keeps the text as matched.
            if (!Enum.TryParse(method, true, out EveMeldeDatenVerfahrensKuerzel verfahren) || verfahren == EveMeldeDatenVerfahrensKuerzel.Unknown)
                verfahren = EveMeldeDatenVerfahrensKuerzel.DEUEV;

            MethodEnum = verfahren;
        }


        public bool IsTest { get; }

        public string Method { get; }

        public string Number { get; }

        public int IntNumber { get; }

        public string Extension { get; }

        public string Name { get; }

        public EveMeldeDatenVerfahrensKuerzel MethodEnum { get; }

        public string NameWithoutExtension
            => $"{(IsTest ? 'T' : 'E')}{Method}{IntNumber:D7}";


        /// <exception cref="FormatException">Wenn {<paramref name="fileName"/>} den Anforderungen nichtgenügt.</exception>
        public static MessageFileName Parse(string fileName)
        {
            // Parse adds nothing to TryParse except turning a failed match into a FormatException.
            if (!TryParse(fileName, out var messageFileName))
            {
                throw new FormatException(
                    $"Der Meldedateiname liegt nicht im richtigen Format vor ({fileName}).");
            }

            return messageFileName;
        }


        public static bool TryParse(string fileName, out MessageFileName messageFileName)
        {
            // Regex.Match throws ArgumentNullException for a null fileName, so TryParse does not
            // return false in that case.
            var match = _meldedateiname.Match(fileName);
            if (!match.Success)
            {
                messageFileName = null;
                return false;
            }

            var isTest = string.Equals(match.Groups["test"].Value, "T", StringComparison.OrdinalIgnoreCase);
            var method = match.Groups["method"].Value;
            var number = match.Groups["number"].Value;
            // Substring(1) drops the leading dot, so a name that ends in a bare "." gives an empty
            // extension.
            var extension = match.Groups["extension"].Success
                ? match.Groups["extension"].Value.Substring(1)
                : string.Empty;

            messageFileName = new MessageFileName(
                isTest: isTest,
                method: method,
                number: number,
                extension: extension,
                name: fileName);
            return true;
        }

    }
}
