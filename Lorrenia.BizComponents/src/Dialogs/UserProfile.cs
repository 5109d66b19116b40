namespace Lorrenia.BizComponents.Dialogs
{
    /// <summary>
    /// 注册用户信息
    /// </summary>
    public class UserProfile
    {
        /// <summary>注册用的电子邮箱地址</summary>
        public string EmailAddress { get; set; }
    }
}
