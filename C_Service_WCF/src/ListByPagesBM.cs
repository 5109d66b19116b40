using System.Runtime.Serialization;
using System.Collections.Specialized;

namespace C_Service_WCF
{
    /// <summary>
    /// 按页号取清单入参数据类
    /// </summary>
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class ListByPagesBM
    {
        /// <summary>
        /// 分页大小
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 1)]
        public int PageSize;
        /// <summary>
        /// 页码
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 2)]
        public int PageIndex;
        /// <summary>
        /// 排序参数
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 3)]
        public OrderedDictionary SortingColumns;
    }
}
