// Stand-in for Quanedex.Elster.Eric (EricVerschluesselungsParameter): the crypto parameters of ERiC
// (eric_verschluesselungs_parameter_t: certificate handle and PIN), with EricGetPublicKey and EricDekodiereDaten.
using System;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Zertifikat und PIN für Authentifizierung, Verschlüsselung und Entschlüsselung.
    /// </summary>
    public class EricVerschluesselungsParameter
    {
        private readonly EricZertifikat _zertifikat;
        private readonly string _pin;

        public EricVerschluesselungsParameter(EricZertifikat zertifikat, string pin)
        {
            _zertifikat = zertifikat ?? throw new EricException(EricException.FehlerParameter, "Es wurde kein Zertifikat angegeben.");
            _pin = pin;
        }

        /// <summary>
        /// Öffentlicher Schlüssel (DER-kodiertes Verschlüsselungszertifikat) für den TransferHeader.
        /// </summary>
        public byte[] GetPublicKey()
        {
            return _zertifikat.GetVerschluesselungszertifikat(_pin).RawData;
        }

        /// <summary>
        /// Entschlüsselt Daten, die für dieses Zertifikat verschlüsselt wurden (z.B. bei der Datenabholung).
        /// </summary>
        /// <param name="daten">Base64-kodierte, verschlüsselte Daten.</param>
        /// <returns>Die entschlüsselten Daten.</returns>
        public string Decode(string daten)
        {
            return Transportverschluesselung.Entschluessele(_zertifikat.GetVerschluesselungszertifikat(_pin), daten);
        }

        /// <summary>
        /// Prüft, ob Zertifikat und PIN zusammenpassen.
        /// </summary>
        internal void Pruefe()
        {
            _zertifikat.GetVerschluesselungszertifikat(_pin);
        }
    }
}
