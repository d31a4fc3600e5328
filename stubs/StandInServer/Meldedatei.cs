// Stand-in for the receiving offices' processing of a message file (DEUEV and the other fixed-length procedures): checks the
// file as the offices do in part (header and trailer records, record count, the insurance number of each DSME) and builds
// the processing result that goes back to the sender: the records with sender and receiver swapped and a DBFE block per error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace StandInServer
{
    public sealed class Meldedatei : IMeldedatei
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly List<string> _saetze;

        public Meldedatei(byte[] daten)
        {
            _saetze = Latin1.GetString(daten).Split('\n').Select(x => x.TrimEnd('\r')).Where(x => x.Length != 0).ToList();
            if (_saetze.Count < 2 || !_saetze[0].StartsWith("VOSZ", StringComparison.Ordinal) || !_saetze.Last().StartsWith("NCSZ", StringComparison.Ordinal))
                throw new FormatException("Die Datei beginnt nicht mit einem Vorlaufsatz VOSZ oder endet nicht mit einem Nachlaufsatz NCSZ.");
            if (_saetze.Any(x => x.Length < 63))
                throw new FormatException("Ein Datensatz ist kürzer als sein Kopf (63 Stellen).");
        }

        /// <summary>Betriebsnummer of the sender in the header record.</summary>
        public string Absender => Feld(_saetze[0], 10, 15);

        /// <summary>Betriebsnummer of the receiver in the header record.</summary>
        public string Empfaenger => Feld(_saetze[0], 25, 15);

        /// <summary>The processing result: each record back to the sender, with its errors.</summary>
        public byte[] Verarbeitungsergebnis(out int fehler)
        {
            var ergebnis = new StringBuilder();
            fehler = 0;
            foreach (var satz in _saetze)
            {
                var meldungen = Pruefen(satz).ToList();
                fehler += meldungen.Count;
                var zurueck = satz.Substring(0, 9) + satz.Substring(24, 15) + satz.Substring(9, 15) + satz.Substring(39);
                if (meldungen.Count != 0)
                    zurueck = zurueck.Substring(0, 61) + "1" + Math.Min(meldungen.Count, 9) + zurueck.Substring(63);
                ergebnis.Append(zurueck).Append(string.Concat(meldungen.Select(x => "DBFE" + x.PadRight(72)))).Append("\r\n");
            }

            return Latin1.GetBytes(ergebnis.ToString());
        }

        private IEnumerable<string> Pruefen(string satz)
        {
            var kennung = satz.Substring(0, 4);
            if (kennung == "NCSZ" && (!int.TryParse(Feld(satz, 70, 7), out var anzahl) || anzahl != _saetze.Count))
                yield return $"NCSZ050 Die Anzahl der Datensätze stimmt nicht ({_saetze.Count} Datensätze).";
            if (kennung == "DSME" && !IstVersicherungsnummer(Feld(satz, 64, 12)))
                yield return "DSME021 Die Versicherungsnummer ist ungültig.";
        }

        /// <summary>
        /// Checks an insurance number: area (2 digits), birth date (6), initial letter, serial number (2) and the check digit
        /// over the digits with the letter as its two-digit position in the alphabet, weighted 2 1 2 5 7 1 2 1 2 1 2 1.
        /// </summary>
        internal static bool IstVersicherungsnummer(string vsnr)
        {
            if (vsnr.Length != 12 || !char.IsLetter(vsnr[8]) || !vsnr.Remove(8, 1).All(char.IsDigit))
                return false;

            var ziffern = vsnr.Substring(0, 8) + (char.ToUpperInvariant(vsnr[8]) - 'A' + 1).ToString("D2") + vsnr.Substring(9, 2);
            var gewichte = new[] { 2, 1, 2, 5, 7, 1, 2, 1, 2, 1, 2, 1 };
            var summe = ziffern.Select((z, i) => (z - '0') * gewichte[i]).Sum(p => p / 10 + p % 10);
            return summe % 10 == vsnr[11] - '0';
        }

        private static string Feld(string satz, int stelle, int laenge)
        {
            return satz.Length < stelle - 1 + laenge ? string.Empty : satz.Substring(stelle - 1, laenge).Trim();
        }
    }

    /// <summary>A file a receiving office processes: its receiver and the processing result for the sender.</summary>
    public interface IMeldedatei
    {
        string Empfaenger { get; }

        byte[] Verarbeitungsergebnis(out int fehler);
    }
}
