/*
 * Data contract carrying the parameters of an encrypted exchange: a key index, an IV and two
 * ciphertext arrays, serialized under the short names A to D.
 */
using System.Runtime.Serialization;

namespace C_Service_WCF
{
    /// <summary>
    /// SSL算法参数
    /// </summary>
    [DataContract(Namespace = "http://lorrenia.com/2022/08/29")]
    public class SSLParm
    {
        /// <summary>
        /// 秘钥索引号,从0开始
        /// </summary>
        [DataMember(IsRequired = true, Name = "A", Order = 1)]
        public byte CryptKeyIndex;
        /// <summary>
        /// 初始向量
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Name = "B", Order = 2)]
        public byte[] CipherIV;
        /// <summary>
        /// 对称秘钥密文
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Name = "C", Order = 3)]
        public byte[] CipherKey;
        /// <summary>
        /// 对称秘钥二次密文
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = false, Name = "D", Order = 4)]
        public byte[] CipherData;
        /// <summary>
        /// Leaves CryptKeyIndex at 0, which is still written because it lacks EmitDefaultValue =
        /// false; the arrays stay null and are omitted.
        /// </summary>
        public SSLParm()
        {
        }

        public SSLParm(byte cryptKeyIndex)
        {
            CryptKeyIndex = cryptKeyIndex;
        }
    }
}
