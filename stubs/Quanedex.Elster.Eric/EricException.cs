// Stand-in for Quanedex.Elster.Eric (EricException): an error code returned by the ERiC library.
using System;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Fehler der ERiC-Bibliothek.
    /// </summary>
    /// <remarks>
    /// Die Nummern folgen dem Schema der ERiC-Fehlercodes (610...), sind aber die des Stand-ins.
    /// </remarks>
    public class EricException : Exception
    {
        /// <summary>Ungültiger Parameter.</summary>
        public const int FehlerParameter = 610001002;

        /// <summary>Unbekannte Datenart oder Version.</summary>
        public const int FehlerDatenart = 610001014;

        /// <summary>Fehlerhaftes XML.</summary>
        public const int FehlerXml = 610001222;

        /// <summary>Kein Sicherheitstoken gefunden.</summary>
        public const int FehlerKeinToken = 610201101;

        /// <summary>PIN oder Passwort falsch.</summary>
        public const int FehlerPin = 610201105;

        /// <summary>Entschlüsselung fehlgeschlagen.</summary>
        public const int FehlerEntschluesselung = 610201112;

        public EricException(int code, string message, Exception innerException = null)
            : base($"ERiC-Fehler {code}: {message}", innerException)
        {
            Code = code;
        }

        /// <summary>
        /// Fehlercode der ERiC-Bibliothek.
        /// </summary>
        public int Code { get; }
    }
}
