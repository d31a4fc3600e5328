using System.Runtime.Serialization;

namespace QUANEDEX.Olump.Services
{
    /// <summary>
    /// Die Einstellungen von "Alles empfangen" (<see cref="IEveClient.ReceiveAll"/>).
    /// </summary>
    [DataContract]
    public class ReceiveOptions
    {
        /// <summary>
        /// Die Protokolldatei (XML), in die das Ergebnis jedes Datensatzes geschrieben wird; ohne sie zeigt das Programm
        /// das Ergebnis an.
        /// </summary>
        [DataMember]
        public string LogFileName { get; set; }
    }
}
