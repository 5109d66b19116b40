/*
 * Request contract pairing a service name with an EAction to take on it; it matches
 * TakeAction4IISBM but identifies its target by name rather than by numeric Id.
 */
using System.Runtime.Serialization;

namespace C_Service_WCF
{
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class TakeAction4WSBM
    {
        /// <summary>
        /// 服务名
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 1)]
        public string Name;
        /// <summary>
        /// 操作类型，详见枚举EAction
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 2)]
        public EAction Action;
    }
}
