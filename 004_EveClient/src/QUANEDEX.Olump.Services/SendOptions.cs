using System.Runtime.Serialization;

namespace QUANEDEX.Olump.Services
{
    /// <summary>
    /// Die Einstellungen von "Alles senden" (<see cref="IEveClient.SendAll"/>).
    /// </summary>
    [DataContract]
    public class SendOptions
    {
        /// <summary>
        /// Die Protokolldatei (XML), in die das Ergebnis jedes Datensatzes geschrieben wird; ohne sie zeigt das Programm
        /// das Ergebnis an.
        /// </summary>
        [DataMember]
        public string LogFileName { get; set; }
    }
}
