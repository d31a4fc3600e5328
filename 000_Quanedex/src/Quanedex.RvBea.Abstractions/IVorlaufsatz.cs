using System;

namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Der Vorlaufsatz einer rvBEA-Datei.
    /// </summary>
    public interface IVorlaufsatz
    {
        /// <summary>Ruft das Verfahrensmerkmal ab (z. B. <c>A101</c>).</summary>
        string Verfahrensmerkmal { get; }

        /// <summary>Ruft die Betriebsnummer des Absenders ab.</summary>
        string Absendernummer { get; }

        /// <summary>Ruft die Betriebsnummer des Empfängers ab.</summary>
        string Empfaengernummer { get; }

        /// <summary>Ruft das Erstellungsdatum der Datei ab.</summary>
        DateTime Datum_Erstellung { get; }

        /// <summary>Ruft die Dateifolgenummer ab.</summary>
        string Dateifolgenummer { get; }
    }
}
