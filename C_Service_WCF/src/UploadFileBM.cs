using System.Runtime.Serialization;

namespace C_Service_WCF
{
    /// <summary>
    /// 上传文件入参数据类
    /// </summary>
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class UploadFileBM
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Order = 1)]
        public string FilePath;
        /// <summary>
        /// 是否新建文件，=true为新建并写入，=false为追加写入
        /// </summary>
        [DataMember(IsRequired = true, Order = 2)]
        public bool Create_Append;
    }
}
