/*
 * Holds the login input: account number, password, a remember-me flag and an OS digest code, which
 * XmlSerializer leaves out because of XmlIgnore.
 */
using System;
using System.Xml.Serialization;

namespace Lorrenia.BizComponents
{
    public class LoginBM : ICloneable
    {
        public string AccountNo;

        public string Password;

        public bool RememberMe;

        /// <summary>
        /// OS数字签名码，服务端验证OS磁盘+名称+版本+UUID完美性
        /// </summary>
        /// <see cref="Lorrenia.BizComponents.OSInfoBM"/>
        /// <seealso cref="Lorrenia.RuntimeSecurity.DeviceSignatureCreator"/>
        [XmlIgnore]
        public string OSDigestCode;

        #region ICloneable 成员

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same string instances
            // as the original.
            return this.MemberwiseClone();
        }

        #endregion ICloneable 成员
    }
}
