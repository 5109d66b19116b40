/*
 * Response contracts for listing sites and services. SiteDTO holds a site's Id, name and
 * ObjectState, ServiceDTO copies fields from System.ServiceProcess types, and ListServiceDTO pairs
 * a ServiceDTO array with a separate TotalCount.
 */
using Microsoft.Web.Administration;
using System.Runtime.Serialization;
using System.ServiceProcess;

namespace C_Service_WCF
{
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class SiteDTO
    {
        /// <summary>
        /// Unlike the request contracts, these members are not IsRequired, so members absent from a
        /// message deserialize to their defaults.
        /// </summary>
        [DataMember(Order = 1)]
        public long Id;
        [DataMember(Order = 2)]
        public string Name;
        [DataMember(Order = 3)]
        public ObjectState State;
    }
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class ServiceDTO
    {
        [DataMember(Order = 1)]
        public string ServiceName;
        [DataMember(Order = 2)]
        public string DisplayName;
        [DataMember(Order = 3)]
        public bool CanShutdown;
        [DataMember(Order = 4)]
        public ServiceType ServiceType;
        [DataMember(Order = 5)]
        public ServiceStartMode StartMode;
        [DataMember(Order = 6)]
        public ServiceControllerStatus Status;
    }
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class ListServiceDTO
    {
        [DataMember(Order = 1)]
        public int TotalCount;
        [DataMember(Order = 2)]
        public ServiceDTO[] Services;
    }
}
