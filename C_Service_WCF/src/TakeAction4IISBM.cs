/*
 * Request contract pairing a long Id with an EAction to apply; both members are required on
 * deserialization.
 */
using System.Runtime.Serialization;

namespace C_Service_WCF
{
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class TakeAction4IISBM
    {
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 1)]
        public long Id;
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 2)]
        public EAction Action;
    }
}
