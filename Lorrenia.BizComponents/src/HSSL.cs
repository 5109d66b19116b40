using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// 模型加密帮助类：模型经XML序列化后以随机AES密钥加密，AES密钥再以当前用户的RSA密钥加密
    /// </summary>
    public static class HSSL
    {
        /// <summary>保存当前用户RSA密钥的密钥容器名称（密钥由系统生成并保存，不在源码中）</summary>
        private const string cKeyContainerName = "Lorrenia.BizComponents.HSSL";

        private static RSACryptoServiceProvider _asymEncoder;

        /// <summary>
        /// 初始化非对称加密器：取出（首次则生成）当前用户的RSA密钥；不成功返回false
        /// </summary>
        public static bool InitializeAsymPublicEncoder()
        {
            try
            {
                _asymEncoder = new RSACryptoServiceProvider(2048, new CspParameters { KeyContainerName = cKeyContainerName });
                return true;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// 加密模型为文本（RSA加密的AES密钥.AES初始向量.AES密文，均为Base64）
        /// </summary>
        public static string EncryptModel(object model)
        {
            using (var stream = new MemoryStream())
            using (Aes aes = Aes.Create())
            {
                new XmlSerializer(model.GetType()).Serialize(stream, model);

                byte[] plain = stream.ToArray();
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);

                return string.Join(".",
                    Convert.ToBase64String(_asymEncoder.Encrypt(aes.Key, true)),
                    Convert.ToBase64String(aes.IV),
                    Convert.ToBase64String(cipher));
            }
        }

        /// <summary>
        /// 解密文本为模型
        /// </summary>
        /// <param name="cipherText">EncryptModel加密所得的文本</param>
        /// <param name="newIfInvalid">为true时，文本为null、空或不能解密都返回新模型</param>
        public static T DecryptModel<T>(string cipherText, bool newIfInvalid) where T : new()
        {
            if (string.IsNullOrEmpty(cipherText))
                return newIfInvalid ? new T() : default;

            try
            {
                string[] parts = cipherText.Split('.');
                if (parts.Length != 3)
                    throw new FormatException("加密文本的格式不正确。");

                using (Aes aes = Aes.Create())
                {
                    aes.Key = _asymEncoder.Decrypt(Convert.FromBase64String(parts[0]), true);
                    aes.IV = Convert.FromBase64String(parts[1]);

                    byte[] cipher = Convert.FromBase64String(parts[2]);
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    using (var stream = new MemoryStream(decryptor.TransformFinalBlock(cipher, 0, cipher.Length)))
                        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex) when (newIfInvalid && (ex is CryptographicException || ex is FormatException || ex is InvalidOperationException))
            {
                return new T();
            }
        }
    }
}
