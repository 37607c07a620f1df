/*
 * Describes a service client as a data contract: only the four DataMember properties are
 * transferred. ToString gives "user@machine", for example "user1@HOST".
 */
using System;
using System.Runtime.Serialization;

namespace Allabex.WCF.Common
{
    /// <summary>
    /// Сведения о клиенте сервиса.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ClientInfo
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public int ProcessId { get; set; }

        [DataMember]
        public string ProcessName { get; set; }

        public override string ToString()
        {
            return string.Format("{0}@{1}", UserName, MachineName);
        }
    }
}
