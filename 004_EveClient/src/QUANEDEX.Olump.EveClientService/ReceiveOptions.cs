using System.Runtime.Serialization;

namespace QUANEDEX.Olump.EveClientService
{
    /// <summary>
    /// <see cref="Services.ReceiveOptions"/>, wie der Aufrufer des laufenden Programms sie übermittelt.
    /// </summary>
    [DataContract(Name = "ReceiveOptions", Namespace = "http://schemas.datacontract.org/2004/07/QUANEDEX.Olump.Services")]
    public class ReceiveOptions
    {
        [DataMember]
        public string LogFileName { get; set; }
    }
}
