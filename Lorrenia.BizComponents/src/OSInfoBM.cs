using System;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// 获取当前操作系统用户信息
    /// </summary>
    public class OSInfoBM
    {
        /// <summary>
        /// 获取或设置计算机在网络上的名称。
        /// </summary>
        /// <see cref="System.Environment.MachineName"/>
        public string MachineName;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] InstallationType
        /// </summary>
        public string InstallationType;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] ProductName
        /// </summary>
        public string ProductName;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] CurrentVersion
        /// </summary>
        public float CurrentVersion;

        /// <summary>
        /// No registry source is documented for this field; it is stored as a bool rather than as a
        /// bit count.
        /// </summary>
        public bool BitBase;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] InstallDate
        /// </summary>
        public int InstallDate;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] RegisteredOrganization
        /// </summary>
        public string RegisteredOrganization;

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion] RegisteredOwner
        /// </summary>
        public string RegisteredOwner;

        /// <summary>
        /// 应用程序用户名称 System.Environment.UserName
        /// </summary>
        public string OSAccountName;
    }
}
