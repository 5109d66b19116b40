/*
 * Request contract naming the items to list; both members are required, and SortingColumns, an
 * OrderedDictionary, keeps its sorting entries in the order they were added.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace C_Service_WCF
{
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class ListByNamesBM
    {
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 1)]
        public string[] Names;
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 2)]
        public OrderedDictionary SortingColumns;
    }
}
