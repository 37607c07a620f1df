/*
 * A serializable record of whether a named service at a given location starts automatically; its
 * three properties are written as XML elements, and the constructor with arguments sets all three
 * at once.
 */
using System.Xml.Serialization;

namespace Allabex.WCF.ServiceManager
{
    public class ServiceAutoStartInfo
    {
        [XmlElement]
        public string ServiceName { get; set; }

        [XmlElement]
        public string ServiceLocation { get; set; }

        [XmlElement]
        public bool IsAutoStart { get; set; }

        private ServiceAutoStartInfo()
        {
        }

        public ServiceAutoStartInfo(string serviceName, string location, bool isAutoStart)
        {
            this.ServiceName = serviceName;
            this.ServiceLocation = location;
            this.IsAutoStart = isAutoStart;
        }
    }
}
