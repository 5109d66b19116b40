/*
 * Holds the saved account, the password and the auto-login flag.
 */
namespace D_Product
{
    public class LoginInfo
    {
        public string AccountNo;
        public string Password;
        public bool AutoLogin = false;
    }
}
