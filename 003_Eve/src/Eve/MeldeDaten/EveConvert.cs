/*
 * Converts between strings and bytes with one fixed encoding and parses values found in reporting
 * data. These are a birth date embedded in an insurance number, timestamps of the form yyyyMMdd,
 * optionally followed by HHmmss and six more digits, and a procedure code read from a file name
 * prefix. All members are static and independent, and only the two string/byte helpers share
 * MessageEncoding. Failures are handled per method: some return null or Unknown, others throw.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Quanedex.Entities;
using log4net;

namespace Eve.MeldeDaten
{
    using Exception = System.Exception;
    internal class EveConvert
    {
        protected static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Code page 28591 (ISO-8859-1) maps each byte 0–255 to one char, so strings and byte
        /// arrays convert with equal length. The field is static and not readonly, so reassigning
        /// it changes every conversion here.
        /// </summary>
        internal static Encoding MessageEncoding = Encoding.GetEncoding(28591);
        public static byte[] ToByteArray(string s)
        {
            return MessageEncoding.GetBytes(s);
        }

        /// <summary>
        /// Any failure, including a null array rejected by MemoryStream, is logged and rethrown as
        /// EveException with the original exception as inner exception.
        /// </summary>
        public static string GetStringFromByteArray(byte[] bytes)
        {
            try
            {
                var ms = new MemoryStream(bytes);
                var reader = new StreamReader(ms, MessageEncoding);
                return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                log.Error("[EveConvert.GetStringFromByteArray] Fehler bei Umwandlung eines Byte-Array in einen String");
                throw new EveException("Fehler bei Umwandlung eines Byte-Array in einen String", ex);
            }
        }

        /// <summary>
        /// Checks length first, then compares byte by byte and stops at the first difference,
        /// logging its index and both bytes as chars. For example, {0x41,0x42} against {0x41,0x43}
        /// logs position 1 with 'B' and 'C' and returns false.
        /// </summary>
        public static bool IsEqual(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    char ca = Convert.ToChar(a[i]);
                    char cb = Convert.ToChar(b[i]);
                    log.Debug("Zeichen unterschiedlich an Position " + i + ": '" + ca + "' != '" + cb + "'");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Aus der Versichertennummer wird das Geburtsdatum extrahiert. Die Versichertennummer enthält ab der dritten Stelle 
        /// das Geburtsdatum im Format TTMMJJ, ohne das Jahrhundert: z.B. 040972 = 04.09.1972.
        /// Da die Versichertennummer nicht nur nicht zwingend korrekt sein muss, sondern schlimmstenfalls sogar völlig Müll sein kann, 
        /// wird bei einem ungültigen Datum null zurückgegeben.
        /// </summary>
        public static DateTime? DateTimeFromInsurancePolicyNumber(string insurancePolicyNumber)
        {
            // Fewer than eight characters cannot hold the two leading characters plus the six date
            // digits.
            if (string.IsNullOrEmpty(insurancePolicyNumber) || insurancePolicyNumber.Length < 8)
            {
                return null;
            }
            try
            {
                var rueckwirkend = insurancePolicyNumber.Substring(2, 6);
                // NumberStyles.Integer accepts surrounding whitespace and a sign, so parsing alone
                // does not enforce digits. Impossible day or month values fail in the DateTime
                // constructor and end in the catch below.
                var day = int.Parse(rueckwirkend.Substring(0, 2), System.Globalization.NumberStyles.Integer);
                var month = int.Parse(rueckwirkend.Substring(2, 2), System.Globalization.NumberStyles.Integer);
                var year = int.Parse(rueckwirkend.Substring(4, 2), System.Globalization.NumberStyles.Integer);

                var aktuellesDatum = DateTime.Now;
                var aktuellJahresbasis = (aktuellesDatum.Year % 100); //derzeitige Jahre seit 2000
                var aktuellesDatumJahrhunderbasis = (aktuellesDatum.Year - aktuellJahresbasis); //100 Jahre
                // A two-digit year below the current two-digit year falls in this century, and any
                // other falls in the previous one. If the current year were 2030, 05 gives 2005,
                // while 30 and 72 give 1930 and 1972.
                year = year + aktuellesDatumJahrhunderbasis + (year < aktuellJahresbasis ? 0 : -100);
                return new DateTime(year, month, day);
            }
            catch
            {
                //ungültiges Datum: null zurückgeben
            }
            return null;
        }

        /// <summary>
        /// Upper-cases the first two characters of the bare file name, and LA or LB map directly.
        /// Otherwise characters 1 to 3 are parsed as an enum name, so ALSA01.dat yields LSA from
        /// the text 'LSA'.
        /// </summary>
        public static EveMeldeDatenVerfahrensKuerzel GetVerfahrensKuerzelFromFileName(string fileNameArg)
        {
            if (string.IsNullOrEmpty(fileNameArg))
            {
                throw new ArgumentException(@"Dateiname null oder Leer", nameof(fileNameArg));
            }

            var fileName = Path.GetFileName(fileNameArg);
            // A name shorter than two characters, or shorter than four when it does not start with
            // LA or LB, throws ArgumentOutOfRangeException from Substring, which lies outside the
            // try.
            var idStartsWith = fileName.Substring(0, 2).ToUpper();

            if (idStartsWith == "LA") return EveMeldeDatenVerfahrensKuerzel.LSA;
            if (idStartsWith == "LB") return EveMeldeDatenVerfahrensKuerzel.LSB;

            string verfahren = fileName.Substring(1, 3).ToUpper();

            try
            {
                // The text is already upper-cased for this case-sensitive parse. Non-numeric text
                // that matches no member throws, and the method then returns Unknown.
                return (EveMeldeDatenVerfahrensKuerzel)Enum.Parse(typeof(EveMeldeDatenVerfahrensKuerzel), verfahren);
            }
            catch
            {
                //leere Zurcukgabe, da Enum.Parse die Exception schmeißt.
            }
            return EveMeldeDatenVerfahrensKuerzel.Unknown;
        }

        public static DateTime DatumAsDateTime(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                throw new ArgumentException(@"Der umzuwandelnde string ist null oder leer", nameof(s));
            }
            int length = s.Length;
            // Only lengths 8, 14 and 20 are accepted, meaning date only, date plus HHmmss, and
            // that plus six fraction digits.
            switch (length)
            {
                case 8:
                case 14:
                case 20:
                    // Non-digit text throws FormatException, and impossible dates or times throw
                    // ArgumentOutOfRangeException. Neither is caught here.
                    int dY = int.Parse(s.Substring(0, 4));
                    int dM = int.Parse(s.Substring(4, 2));
                    int dD = int.Parse(s.Substring(6, 2));

                    // nur Datum (yyyyMMdd)
                    if (length == 8) return new DateTime(dY, dM, dD);

                    int tH = int.Parse(s.Substring(8, 2));
                    int tM = int.Parse(s.Substring(10, 2));
                    int tS = int.Parse(s.Substring(12, 2));
                    int tmSec = 0;
                    if (s.Length > 14)
                    {
                        // The last six digits count microseconds. One microsecond is ten 100-ns
                        // ticks, so 000500 adds 5000 ticks, half a millisecond.
                        tmSec = int.Parse(s.Substring(14, 6));
                    }
                    // The result has DateTimeKind.Unspecified, with no time zone attached.
                    return new DateTime(dY, dM, dD, tH, tM, tS).AddTicks(tmSec * 10L);

                default:
                    throw new ArgumentException(@"Der umzuwandelnde string hat nicht die richtige Länge (" + s.Length + " Zeichen anstatt 14 oder 20)", nameof(s));
            }
        }
    }
}
