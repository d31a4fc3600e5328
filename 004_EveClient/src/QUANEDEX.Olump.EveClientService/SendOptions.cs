using System.Runtime.Serialization;

namespace QUANEDEX.Olump.EveClientService
{
    /// <summary>
    /// <see cref="Services.SendOptions"/>, wie der Aufrufer des laufenden Programms sie übermittelt.
    /// </summary>
    [DataContract(Name = "SendOptions", Namespace = "http://schemas.datacontract.org/2004/07/QUANEDEX.Olump.Services")]
    public class SendOptions
    {
        [DataMember]
        public string LogFileName { get; set; }
    }
}
