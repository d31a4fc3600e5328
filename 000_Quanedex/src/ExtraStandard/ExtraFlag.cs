namespace ExtraStandard
{
    /// <summary>
    /// Eine Meldung (Flag) des Kommunikationsservers, unabhängig von der eXTra-Version.
    /// </summary>
    public class ExtraFlag
    {
        public ExtraFlag(string code, string text, ExtraFlagWeight weight)
        {
            Code = code;
            Text = text;
            Weight = weight;
        }

        /// <summary>Ruft den Meldungscode ab (z. B. <c>E104</c>).</summary>
        public string Code { get; }

        /// <summary>Ruft den Meldungstext ab.</summary>
        public string Text { get; }

        /// <summary>Ruft das Gewicht der Meldung ab.</summary>
        public ExtraFlagWeight Weight { get; }

        /// <summary>
        /// Liefert die Meldung als Fehlertext (<c>Code: Text</c>).
        /// </summary>
        public string AsErrorMessage()
        {
            return string.IsNullOrEmpty(Code) ? Text : $"{Code}: {Text}";
        }

        public override string ToString()
        {
            return AsErrorMessage();
        }
    }
}
