/*
 * Runs the login window's start-up and login flow. At start it reads Windows details from the
 * registry, derives a per-machine digest and key index, and decrypts a saved profile into the
 * bound login fields. It can then ask the server for an update and log in automatically. The bound
 * properties raise change notifications, and a PropertyChanged handler re-checks whether the two
 * commands can run. Update, exit and logout records go through WebClient. Login goes through
 * HttpClient posts, where a quoted reply is decrypted and the application cookie is kept for
 * logout. Initialize must run after construction, because later steps use the key index, cryptor
 * and OS details it fills in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Microsoft.Win32;
using Lorrenia.CipherLibrary.CryptoApiWrapper;
using Lorrenia.Helpers;
using Lorrenia.Windows.Base;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// View model for the login window. Its state comes from the encrypted profile passed to the
    /// constructor and from server replies, and it writes changes back to UserProfile.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// The handler is subscribed before the commands exist. That works because it touches the
        /// commands only for AccountNo, Password or AutoLogin changes, and the constructor raises
        /// none of those.
        /// </summary>
        public LoginViewModel(bool checkUpdate, bool requireLogin, string userProfile)
        {
            _checkUpdate = checkUpdate;
            _requireLogin = requireLogin;
            UserProfile = userProfile;
            // 安装事件处理器
            this.PropertyChanged += LoginViewModel_PropertyChanged;
            InstallCommands();
            // The certificate policy is set up here, before any HTTPS request that Initialize or
            // the commands can make.
            EnactCertificate();
        }

        #region 程序内部自己用到的数据

        private string DialogTitle { get; set; }
        private bool _checkUpdate;
        private bool _requireLogin;
        /// <summary>
        /// Set by Initialize from InitLoginBM. A value equal to CommonCipher.KeyNum means start-up
        /// failed, and any other value is below KeyNum.
        /// </summary>
        public byte CryptKeyIndex { get; private set; }
        /// <summary>
        /// Holds the encrypted XML of a LoginBM. It comes in through the constructor, is replaced
        /// by SaveUserProfile, and becomes null when encryption fails.
        /// </summary>
        public string UserProfile { get; private set; }
        /// <summary>
        /// Stays unusable until InitLoginBM gives it its key and initial vector. Both decrypting
        /// the saved profile and re-encrypting it go through this instance.
        /// </summary>
        public StringSymCrypto ProfileCryptor { get; } = new StringSymCrypto();
        private XmlSerializer XmlSerializer { get; } = new XmlSerializer(typeof(LoginBM));
        public WelcomeInfo WelcomeInfo { get; private set; }
        /// <summary>
        /// Becomes true once WelcomeInfo is assigned, either from a Welcome reply or from the fixed
        /// info used when login is not required.
        /// </summary>
        public bool IsLogined { get { return WelcomeInfo != null; } }

        #endregion ///////////////////////////////////////////////////////////

        #region 程序与服务器通信用到的数据

        private OSInfoBM OSInfoBM { get; } = new OSInfoBM();
        private LoginBM _LoginBM = new LoginBM();
        /// <summary>
        /// Replacing the whole model raises change notifications for the three wrapper properties,
        /// so bindings read the new values again and the handler re-checks the commands.
        /// </summary>
        internal LoginBM LoginBM
        {
            get { return _LoginBM; }
            set
            {
                _LoginBM = value;
                OnPropertyChanged(nameof(AccountNo));
                OnPropertyChanged(nameof(Password));
                OnPropertyChanged(nameof(AutoLogin));
            }
        }
        public string AccountNo
        {
            get { return _LoginBM.AccountNo; }
            set { if (_LoginBM.AccountNo != value) { _LoginBM.AccountNo = value; OnPropertyChanged(); } }
        }
        public string Password
        {
            get { return _LoginBM.Password; }
            set { if (_LoginBM.Password != value) { _LoginBM.Password = value; OnPropertyChanged(); } }
        }
        public bool AutoLogin
        {
            get { return _LoginBM.RememberMe; }
            // AutoLogin is the model's RememberMe flag under another name.
            set { if (_LoginBM.RememberMe != value) { _LoginBM.RememberMe = value; OnPropertyChanged(nameof(AutoLogin)); } }
        }
        public Cookie ApplicationCookie { get; private set; }
        /// <summary>
        /// Formats the cookie as "name=value" for the logout Cookie header. It dereferences
        /// ApplicationCookie, so it needs a step-1 login to have stored that cookie first.
        /// </summary>
        private string ApplicationCookieString { get { string result = ApplicationCookie.Name + '=' + ApplicationCookie.Value; return result; } }

        #endregion ///////////////////////////////////////////////////////////

        #region 应用程序与最终用户交互用到的数据

        private bool _IsBusy;
        private string _BusyText;
        private double _Maximum;
        private double _CurrentValue;
        private string _MessageText;
        private Brush _MessageBrush = Brushes.Black;
        /// <summary>
        /// Gates LoginCommand. Initialize sets it only when the update check passes or is skipped,
        /// so after an update error the login button stays disabled.
        /// </summary>
        private bool CheckUpdateResult { get; set; }
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { if (_IsBusy != value) { _IsBusy = value; OnPropertyChanged(); } }
        }
        public string BusyText
        {
            get { return _BusyText; }
            set { if (_BusyText != value) { _BusyText = value; OnPropertyChanged(); } }
        }
        public double Maximum
        {
            get { return _Maximum; }
            set { if (_Maximum != value) { _Maximum = value; OnPropertyChanged(); } }
        }
        private byte _PercentDigits = byte.MaxValue; // 其值为255时表示不显示百分比信息。
        /// <summary>
        /// The download progress handler sets this to 1, which switches the progress display from
        /// the hidden state to a percentage.
        /// </summary>
        public byte PercentDigits
        {
            get { return _PercentDigits; }
            set { if (_PercentDigits != value) { _PercentDigits = value; OnPropertyChanged(); } }
        }
        public double CurrentValue
        {
            get { return _CurrentValue; }
            set { if (_CurrentValue != value) { _CurrentValue = value; OnPropertyChanged(); } }
        }
        public string MessageText
        {
            get { return _MessageText; }
            set { if (_MessageText != value) { _MessageText = value; OnPropertyChanged(); } }
        }
        public Brush MessageForeground
        {
            get { return _MessageBrush; }
            // Compares by reference, so assigning a different brush object with the same colour
            // still raises a notification.
            set { if (!object.ReferenceEquals(_MessageBrush, value)) { _MessageBrush = value; OnPropertyChanged(); } }
        }

        #endregion ///////////////////////////////////////////////////////////

        #region 双向绑定

        private RelayAsyncCommand _LoginCommand;
        private RelayCommand _ClearAllCommand;
        public RelayAsyncCommand LoginCommand
        {
            get
            {
                return _LoginCommand;
            }
            private set
            {
                _LoginCommand = value;
                OnPropertyChanged(nameof(LoginCommand));
            }
        }
        public RelayCommand ClearAllCommand
        {
            get
            {
                return _ClearAllCommand;
            }
            private set
            {
                _ClearAllCommand = value;
                OnPropertyChanged(nameof(ClearAllCommand));
            }
        }
        private void InstallCommands()
        {
            ClearAllCommand = new RelayCommand(ClearAllCommand_Execute, ClearAllCommand_CanExecute);
            LoginCommand = new RelayAsyncCommand(LoginCommand_Execute, LoginCommand_CanExecute);
        }
        /// <summary>
        /// After this call, AccountNo, Password and AutoLogin must not change, because the
        /// PropertyChanged handler dereferences both commands.
        /// </summary>
        internal void UninstallCommands()
        {
            ClearAllCommand = null;
            LoginCommand = null;
        }
        /// <summary>
        /// Editing the account or the password re-checks both commands. AutoLogin only affects
        /// ClearAll, because LoginCommand_CanExecute does not read it.
        /// </summary>
        private void LoginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AccountNo) || e.PropertyName == nameof(Password))
            {
                ClearAllCommand.InvalidateCanExecute(false);
                LoginCommand.InvalidateCanExecute(true);
            }
            else if (e.PropertyName == nameof(AutoLogin))
            {
                ClearAllCommand.InvalidateCanExecute(true);
            }
        }

        #endregion ///////////////////////////////////////////////////////////

        #region ///////////////////////////////// 启动后的行为
        /// <returns>true:可继续程序; false:取消后续执行; null:等选择后再确定</returns>
        internal async Task<bool?> Initialize(string dialogTitle)
        {
            // The dialog title is stored first, because InitLoginBM uses it as the caption of its
            // error boxes.
            DialogTitle = dialogTitle;
            // Any missing registry value has already shown its own error box, so start-up just
            // ends with false.
            bool result = InitOSInfoBM();
            if (!result) return false;
            CryptKeyIndex = InitLoginBM(OSInfoBM);
            // KeyNum is the failure sentinel from InitLoginBM: the cryptor could not be set up, or
            // the profile could not be deserialized.
            if (CryptKeyIndex == CommonCipher.KeyNum) return false;

            IsBusy = true;
            BusyText = "正在检查更新……";
            bool? vResult;
            // When update checking is turned off, the check counts as passed.
            if (_checkUpdate) vResult = await CheckUpdate();
            else vResult = true;
            if (vResult == true)
            {
                // From here on the login button can become enabled, as long as an account number
                // is present.
                CheckUpdateResult = true;
                LoginCommand.InvalidateCanExecute(true);
                // Automatic login happens only when the saved profile had RememberMe set and a
                // non-empty account.
                if (LoginBM.RememberMe && !string.IsNullOrEmpty(LoginBM.AccountNo))
                {
                    BusyText = "正在自动登录……";
                    // Login may end without WelcomeInfo, for example on a failed login or a server
                    // instruction. That case falls through to return null so the user can try
                    // again.
                    if (_requireLogin) await Login();
                    else
                    {
                        WelcomeInfo = new WelcomeInfo
                        {
                            UserName = "DEBUG",
                            Deadline = new DateTime(2050, 1, 1).ToString(),
                            UploadLogs = false,
                        };
                        AccountNo = WelcomeInfo.UserName;
                    }
                    // Only a completed automatic login returns true. Every other passed-check path
                    // returns null.
                    if (IsLogined)
                    {
                        IsBusy = false;
                        return true;
                    }
                }
                else if (!_requireLogin)
                {
                    // Without required login the user counts as logged in, but the method still
                    // returns null. LoginCommand_Execute then sees IsLogined and skips the server
                    // call.
                    WelcomeInfo = new WelcomeInfo
                    {
                        UserName = "DEBUG",
                        Deadline = new DateTime(2050, 1, 1).ToString(),
                        UploadLogs = false,
                    };
                    AccountNo = WelcomeInfo.UserName;
                }
            }
            else if (vResult == false)
            {
                // An update was downloaded or started, so the caller stops the current instance.
                IsBusy = false;
                return false;
            }
            // This is reached after a passed check without automatic login, after a failed
            // automatic login, or after an update error (vResult null).
            IsBusy = false;
            return null;
        }

        /// <returns>true:当前版本较新; false:有新版本下载; null:自动更新异常</returns>
        private async Task<bool?> CheckUpdate()
        {
            string caption = "检查更新 - " + HAssembly.Title;
            ServerVersionDTO dto;
            try
            {
                // Operation 1 is a GET to the update endpoint. It throws WebException on network
                // or HTTP failure, and that is handled just below.
                string strJSON = RecordOperation(1);
                dto = HSSL.JSONSerializer.Deserialize<ServerVersionDTO>(strJSON);
            }
            catch (WebException ex)
            {
                DisplayWebException(ex, caption);
                return null;
            }
            catch (Exception ex)
            {
                OnCheckUpdateException(ex.Message, caption);
                return null;
            }
            string msg;
            // A non-null VersionNo means a newer release exists. With no version, a non-empty
            // DownloadUrl carries notice text instead of a URL.
            if (dto.VersionNo != null)
            {
                // A compulsory update offers only OK, so the download always goes ahead.
                if (dto.CompulsoryUpdate)
                {
                    msg = "检测到新版本的软件（v" + dto.VersionNo + "），需要马上下载更新！";
                    MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk,
                                           MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    msg = "检测到新版本的软件（v" + dto.VersionNo + "），您要下载更新吗？";
                    System.Media.SystemSounds.Exclamation.Play();
                    MessageBoxResult answer = MessageBox.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question,
                                                              MessageBoxResult.Yes, MessageBoxOptions.DefaultDesktopOnly);
                    // Declining an optional update lets the current version continue, as if it
                    // were up to date.
                    if (answer == MessageBoxResult.No) return true;
                }
                BusyText = "开始下载更新";
                string ext = Path.GetExtension(dto.DownloadUrl);
                // Path.Combine returns the second path when it is absolute, so this is just the
                // new temp file with its extension swapped. Example: ...\tmpA1.tmp with ".msi"
                // becomes ...\tmpA1.msi, so the shell picks a handler by extension.
                string filePath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName()).Replace(".tmp", ext);
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        // The handler is detached in finally, so a later WebClient use cannot
                        // report into this view model.
                        client.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                        // The downloaded file is run, so it is fetched only from an authenticated (HTTPS) address.
                        var downloadUri = new Uri(dto.DownloadUrl);
                        // Checked before the download starts, so a non-HTTPS address never reaches
                        // the disk.
                        if (downloadUri.Scheme != Uri.UriSchemeHttps) throw new WebException("更新文件的下载地址不是 HTTPS 地址，无法确认其来源，已取消下载。");
                        await client.DownloadFileTaskAsync(downloadUri, filePath);
                        // The downloaded file is started, not just saved.
                        System.Diagnostics.Process.Start(filePath);
                    }
                    catch (Exception ex)
                    {
                        // The innermost exception message is shown. The method still returns
                        // false, so the program stops even when the download failed.
                        MessageBox.Show(ex.GetInnestException().Message, HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Error,
                                        MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    }
                    finally { client.DownloadProgressChanged -= WebClient_DownloadProgressChanged; }
                }
                // Operation 2 records the exit together with OS details. Its failures are ignored,
                // so they cannot block the update.
                try { RecordOperation(2); }
                catch { } // 注：新版本软件首次运行时上次退出时间始终为空白
                // False makes Initialize return false, so the caller ends this run.
                return false;
            }
            else if (!string.IsNullOrEmpty(dto.DownloadUrl))
            {
                // Here DownloadUrl is shown as the text of a notice.
                MessageBox.Show(dto.DownloadUrl, "网站公告 - " + HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            return true;
        }

        // The answer names a file that is then run, so it is asked over the same authenticated (HTTPS) server as every other call.
        public const string cCheckUpdateBaseAddress = "https://203.0.113.1:10100";

        /// <summary>
        /// Guards the one-time progress setup in WebClient_DownloadProgressChanged.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// The first event, seen while Maximum is still 0, sets the text, the percentage format and
        /// the total size. Maximum is never reset, so a second download in the same instance skips
        /// this setup. Every event updates CurrentValue.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (Maximum == 0)
            {
                lock (_lock)
                {
                    if (Maximum == 0)
                    {
                        BusyText = "正在下载更新……";
                        PercentDigits = 1;
                        Maximum = e.TotalBytesToReceive;
                    }
                }
            }
            CurrentValue = e.BytesReceived;
        }

        private string RecordOperation(byte checkUpdate_exit_logout)
        {
            string result = null;
            string baseAddress;
            switch (checkUpdate_exit_logout)
            {
                case 1: baseAddress = cCheckUpdateBaseAddress; break;
                default: baseAddress = "https://203.0.113.1:10100"; break;
            }
            using (WebClient client = new WebClient())
            {
                int index = baseAddress.IndexOf("://");
                client.Encoding = Encoding.UTF8;
                // The Host header takes the text after "://", which is the host together with its
                // port.
                client.Headers.Add(HttpRequestHeader.Host, baseAddress.Substring(index + 3));
                client.BaseAddress = baseAddress;
                client.Headers.Add(HttpRequestHeader.Accept, "application/json");
                client.Headers.Add(HttpRequestHeader.AcceptCharset, "UTF-8");
                string productName = HAssembly.Name;
                if (checkUpdate_exit_logout == 1)
                {
                    string endPoint = productName + '/' + HAssembly.Version + '_' + HAssembly.ExePlatform;
                    client.Headers.Add(HttpRequestHeader.UserAgent, endPoint);
                }
                else if (checkUpdate_exit_logout == 2)
                {
                    // Example for operation 2: product "App", version "1.0", platform "x86", OS
                    // "Windows 10 Pro", CurrentVersion 6.3 on 64-bit give "App/1.0_x86
                    // Windows_10_Pro/6.3_x64".
                    string bit = OSInfoBM.BitBase ? "x64" : "x86";
                    string osProductName = OSInfoBM.ProductName.Replace(' ', '_');
                    string osVersion = $"{OSInfoBM.CurrentVersion}_{bit}";
                    string endPoint = productName + '/' + HAssembly.Version + '_' + HAssembly.ExePlatform 
                        + ' ' + osProductName + '/' + osVersion;
                    client.Headers.Add(HttpRequestHeader.UserAgent, endPoint);
                    string osInfo = "MachineName=" + OSInfoBM.MachineName + ", InstallationType=" + OSInfoBM.InstallationType;
                    client.Headers.Add(HttpRequestHeader.Pragma, osInfo);
                }
                else
                {
                    string endPoint = productName + '/' + HAssembly.Version + '_' + HAssembly.ExePlatform;
                    client.Headers.Add(HttpRequestHeader.UserAgent, endPoint);
                    // Reading ApplicationCookieString needs a cookie stored by a step-1 login.
                    client.Headers.Add(HttpRequestHeader.Cookie, ApplicationCookieString);
                }

                if (checkUpdate_exit_logout == 1) result = client.DownloadString("/api/SoftwareClients/CheckUpdate2");
                else if (checkUpdate_exit_logout == 2) result = client.UploadString("/api/SoftwareClients/Exit2", string.Empty);
                else result = client.UploadString("/api/SoftwareClients/Logout", string.Empty);
            }
            return result;
        }
        /// <summary>
        /// Returns the server's integer reply, -1 when the body is not an integer, and -2 after
        /// showing a WebException. Other exceptions propagate to the caller.
        /// </summary>
        public int Logout()
        {
            try
            {
                string jsonResult = RecordOperation(3);
                if (int.TryParse(jsonResult, out int val)) return val;
                else return -1;
            }
            catch (WebException ex)
            {
                string msg = ex.GetAllExceptionMessages();
                string caption = "登出 - " + HAssembly.Title;
                MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Error,
                                       MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return -2;
            }
        }

        /// <summary>
        /// Shows the error in a dialog and in red on the form, then offers to open the product's
        /// download page in the browser.
        /// </summary>
        private void OnCheckUpdateException(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            ShowMessage(message, Brushes.Red);
            MessageBoxResult answer = MessageBox.Show("可能因为当前程序版本太旧，导致无法自动更新，你要到官方网站下载新版本的软件吗？",
                                    caption, MessageBoxButton.YesNo, MessageBoxImage.Question,
                                    MessageBoxResult.Yes, MessageBoxOptions.DefaultDesktopOnly);
            if (answer == MessageBoxResult.No) return;
            string url = "https://203.0.113.1:10100/Home/" + HAssembly.Name + "?from=" + HAssembly.Name;
            HApp.TryOpenURL(url);
        }

        private void DisplayWebException(WebException ex, string caption)
        {
            // A connection failure while no network interface is available gets a short orange
            // hint instead of the full error text.
            if (ex.Status == WebExceptionStatus.ConnectFailure && !HNetwork.IsNICAvailable())
            {
                ShowMessage("你的网络接口不可用，请检查！", Brushes.Orange);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ex.Message);
                // Adds a Chinese full stop unless the message already ends with either kind of
                // period, so the inner messages that follow read as separate sentences.
                if (!ex.Message.EndsWith(".") && !ex.Message.EndsWith("。")) sb.Append('。');
                if (ex.InnerException != null)
                {
                    sb.Append(Environment.NewLine + ex.InnerException.Message);
                    if (ex.InnerException.InnerException != null) sb.Append(Environment.NewLine + ex.InnerException.InnerException.Message);
                }
                // A trust failure gets only a red warning that the channel may be intercepted. The
                // download page is not offered.
                if (ex.Status == WebExceptionStatus.TrustFailure)
                {
                    sb.Append("\r\n检查更新失败！你的通信信道可能正在被窃听！");
                    string vMessage = sb.ToString();
                    ShowMessage(vMessage, Brushes.Red);
                }
                else
                {
                    string vMessage = sb.ToString();
                    // This also runs when Login passes a WebException in, so a failed login can
                    // offer the download page too.
                    OnCheckUpdateException(vMessage, caption);
                }
            }
        }
        /// <summary>
        /// Fills OSInfoBM from the Environment and from the Windows NT CurrentVersion registry key.
        /// ProductName, CurrentVersion and InstallationType are required, and a missing one shows
        /// an error and returns false.
        /// </summary>
        private bool InitOSInfoBM()
        {
            OSInfoBM.MachineName = Environment.MachineName;
            OSInfoBM.BitBase = Environment.Is64BitOperatingSystem;
            OSInfoBM.OSAccountName = Environment.UserName;
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                if (rk == null)
                {
                    MessageBox.Show("Failed to open registry!", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Error,
                                            MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                OSInfoBM.ProductName = (string)rk.GetValue("ProductName");
                if (string.IsNullOrEmpty(OSInfoBM.ProductName))
                {
                    MessageBox.Show("Failed to fetch ProductName!", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Error,
                                        MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                string vCurrentVersion = (string)rk.GetValue("CurrentVersion");
                if (string.IsNullOrEmpty(vCurrentVersion))
                {
                    MessageBox.Show("Failed to fetch CurrentVersion!", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Error,
                                        MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                float vVersion;
                // An unparsable CurrentVersion leaves the default value without any error.
                // TryParse uses the current culture.
                if (float.TryParse(vCurrentVersion, out vVersion)) OSInfoBM.CurrentVersion = vVersion;
                OSInfoBM.InstallationType = (string)rk.GetValue("InstallationType");
                if (string.IsNullOrEmpty(OSInfoBM.InstallationType))
                {
                    MessageBox.Show("Failed to fetch InstallationType!", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Error,
                                        MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                OSInfoBM.InstallDate = (int)rk.GetValue("InstallDate");
                OSInfoBM.RegisteredOrganization = (string)rk.GetValue("RegisteredOrganization");
                OSInfoBM.RegisteredOwner = (string)rk.GetValue("RegisteredOwner");
            }
            return true;
        }

        /// <summary>
        /// Sets up ProfileCryptor, loads the saved profile into LoginBM, and stores an MD5 digest
        /// of the machine details in OSDigestCode. Returns CommonCipher.KeyNum on any failure,
        /// otherwise a key index derived from those details.
        /// </summary>
        private byte InitLoginBM(OSInfoBM bm)
        {
            CommonCipher.GetSymmetricKey(2, out string base64Key, out byte[] iv);
            var keyBytes = Convert.FromBase64String(base64Key);
            // The base64 text decodes to UTF-8 text, and that text is what Initialize takes as the
            // key string.
            base64Key = Encoding.UTF8.GetString(keyBytes);
            var vResult = ProfileCryptor.Initialize(
                base64Key
                , ESymmetricAlgorithm.TripleDES
                , EHashAlgorithm.SHA384
                , ECryptStringFormat.Base64
                , EBase64Format.NoCrLf);
            // The initial vector is set only after Initialize succeeds, so either failure lands in
            // the single error branch below.
            if (vResult) vResult = ProfileCryptor.SetInitialVector(iv);
            if (!vResult)
            {
                MessageBox.Show("初始化对称加密器失败！请与我们联系。", DialogTitle, MessageBoxButton.OK, MessageBoxImage.Error,
                   MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                string url = "https://203.0.113.1:10100/Home/Feedback?from=" + HAssembly.Name;
                HApp.TryOpenURL(url);
                return CommonCipher.KeyNum;
            }
            if (!string.IsNullOrEmpty(UserProfile))
            {
                string vContent;
                // If decryption fails, LoginBM keeps its empty default and start-up goes on
                // without saved credentials.
                vResult = ProfileCryptor.Decrypt(UserProfile, out vContent);
                if (vResult)
                {
                    try
                    {
                        using (StringReader sr = new StringReader(vContent))
                        {
                            // Assigning through the property raises notifications for the bound
                            // fields.
                            LoginBM = XmlSerializer.Deserialize(sr) as LoginBM;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, DialogTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation,
                            MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                        return CommonCipher.KeyNum;
                    }
                }
            }
            // The fields are joined with full-width bars. Both the digest and the returned index
            // depend on this exact string.
            string knownFolders = bm.MachineName + '｜' + bm.OSAccountName + '｜' + bm.ProductName + '｜' + bm.CurrentVersion + '｜' + bm.InstallationType + '｜' + bm.InstallDate + '｜'
                + bm.RegisteredOrganization + '｜' + bm.RegisteredOwner + '｜' + bm.BitBase;
            using (HashCrypto hasher = new HashCrypto())
            {// 设计这个哈希算法，是为了能记住每一台计算机的用户名和密码。此哈希算法必须不同于发送与接收APIKey数据时用的那个算法。
                hasher.Initialize(EHashAlgorithm.MD5);
                if (!hasher.HashString(knownFolders, out var hashBuffer))
                {
                    MessageBox.Show("Failed to hash string!", DialogTitle, MessageBoxButton.OK, MessageBoxImage.Error,
                                           MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return CommonCipher.KeyNum;
                }
                if (!HashCrypto.BytesToString(hashBuffer, ECryptStringFormat.Base64, EBase64Format.NoCrLf, out var dcs))
                {
                    MessageBox.Show("Failed to BytesToString()!", DialogTitle, MessageBoxButton.OK, MessageBoxImage.Error,
                                           MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return CommonCipher.KeyNum;
                }
                LoginBM.OSDigestCode = dcs;
            }
            // The remainder is always below KeyNum, so it never equals the failure sentinel.
            // Example: a 120-character string with a KeyNum of 16 gives 8.
            return (byte)(knownFolders.Length % CommonCipher.KeyNum);
        }

        /// <summary>
        /// Posts JSON to apiPath and returns (success, body or error text, cookies). The container
        /// is seeded with any stored application cookie, so the Supplement2 post carries the login
        /// session. Network failures are not caught here and arrive as HttpRequestException.
        /// </summary>
        private async Task<System.Tuple<bool, string, List<Cookie>>> SSLPostAsync(string apiPath, string jsonBM = "")
        {
            var cookieContainer = new CookieContainer();
            var handler = new HttpClientHandler() { CookieContainer = cookieContainer };
            if (ApplicationCookie != null) cookieContainer.Add(ApplicationCookie);
            List<Cookie> cookies = null;
            string dtoJSON;
            using (HttpClient client = new HttpClient(handler))
            {
                client.BaseAddress = new Uri("https://203.0.113.1:10100");
                int index = "https://203.0.113.1:10100".IndexOf("://");
                client.DefaultRequestHeaders.Host = "https://203.0.113.1:10100".Substring(index + 3);
                client.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("UTF-8"));
                client.DefaultRequestHeaders.Connection.Add("Keep-Alive");
                string productName = HAssembly.Name;
                client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(productName, HAssembly.Version + "_" + HAssembly.ExePlatform));
                using (StringContent httpContent = new StringContent(jsonBM, Encoding.UTF8, "application/json"))
                using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, apiPath))
                {
                    requestMessage.Content = httpContent;
                    using (var responseMessage = await client.SendAsync(requestMessage))
                    {
                        if (responseMessage.IsSuccessStatusCode)
                        {
                            dtoJSON = await responseMessage.Content.ReadAsStringAsync();
                            // Cookies are collected only for paths containing "/Login", such as
                            // Login2. For other paths the third item stays null.
                            if (apiPath.Contains("/Login"))
                            {
                                string url = "https://203.0.113.1:10100" + apiPath;
                                cookies = cookieContainer.GetCookies(new Uri(url)).Cast<Cookie>().ToList();
                            }
                        }
                        else
                        {
                            string badMessage = await responseMessage.Content.ReadAsStringAsync();
                            string errMsg;
                            // An error body is turned into readable text by shape: the HTML
                            // host-name page, a validation result with ModelState, an error object
                            // with Message (the innermost inner exception wins), or else the raw
                            // text.
                            if (badMessage.StartsWith("<!DOCTYPE HTML") && badMessage.Contains("The request hostname is invalid."))
                            {
                                errMsg = "所请求的主机名或端口号无效。";
                            }
                            else if (badMessage.Contains("ModelState"))
                            {
                                ValidationDTO dto = HSSL.JSONSerializer.Deserialize<ValidationDTO>(badMessage);
                                errMsg = dto.ToString();
                            }
                            else if (badMessage.Contains("Message"))
                            {
                                ErrorDTO dto = HSSL.JSONSerializer.Deserialize<ErrorDTO>(badMessage);
                                ErrorDTO pdto = dto;
                                while (pdto.InnerException != null) pdto = pdto.InnerException;
                                errMsg = pdto.ExceptionMessage ?? pdto.Message;
                            }
                            else
                            {
                                errMsg = badMessage;
                            }
                            return new System.Tuple<bool, string, List<Cookie>>(false, errMsg, null);
                        }
                    }
                }
            }
            // A reply that is a quoted JSON string holds an encrypted payload. The quotes are
            // stripped and the rest is decrypted, so "\"3|a|b|c\"" becomes 3|a|b|c before
            // DecryptMessage. Unquoted replies pass through unchanged.
            if (dtoJSON.StartsWith("\"") && dtoJSON.EndsWith("\""))
            {
                dtoJSON = dtoJSON.Substring(1, dtoJSON.Length - 2);
                dtoJSON = DecryptMessage(dtoJSON);
                if (dtoJSON == null) return new System.Tuple<bool, string, List<Cookie>>(false, "解密信息失败！", null);
            }
            return new System.Tuple<bool, string, List<Cookie>>(true, dtoJSON, cookies);
        }

        /// <summary>
        /// Expects exactly four '|'-separated tokens, the first a byte key index that selects the
        /// private key. Example: "7|x|y|z" uses key 7, while "12|a|b" has three tokens and returns
        /// null. Every failure returns null.
        /// </summary>
        private string DecryptMessage(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return null;
            string[] tokens = cipherText.Split(new char[] { '|' });
            if (tokens.Length != 4) return null;
            if (!byte.TryParse(tokens[0], out byte keyIndex)) return null;
            bool vResult = CommonCipher.GetPrivateKey(keyIndex, out string base64Key);
            if (!vResult) return null;
            string plainText;
            using (MixedCrypto cryptor = new MixedCrypto())
            {// 密码学服务提供者应该与加密算法服务提供者一致
             // 不支持AES算法会引发异常: crypt32.dll处的首次机会异常: Microsoft C++异常: CryptoApiException。
             // 重新配置部分操作系统的安全策略可以解决此问题。具体操作：按Win+R打开“运行”窗口，并输入gpedit.msc回车执行，
             // 在“计算机配置”→“安全设置”→“公钥策略”下找到“加密文件系统”双击，切换到“加密数据恢复代理”，添加一个即可。
                vResult = cryptor.Initialize(base64Key, ESymmetricAlgorithm.AES, EHashAlgorithm.SHA384, ECryptStringFormat.Base64, EBase64Format.NoCrLf);
                if (!vResult) return null;
                // The other three tokens go to Decrypt in the order they arrive.
                vResult = cryptor.Decrypt(tokens[1], tokens[2], tokens[3], out plainText);
                if (!vResult) return null;
            }
            return plainText;
        }

        /// <summary>
        /// Step 1 posts LoginBM to Login2, and any other step posts OSInfoBM to Supplement2. A
        /// failed post becomes a SystemException carrying the server's message, which Login
        /// catches.
        /// </summary>
        private async Task<LoginDTO> LoginAsync(byte step)
        {
            string jsonBM;
            Tuple<bool, string, List<Cookie>> result;
            if (step == 1)
            {
                jsonBM = HSSL.JSONSerializer.Serialize(LoginBM);
                result = await SSLPostAsync("/api/SoftwareClients/Login2", jsonBM);
            }
            else
            {
                jsonBM = HSSL.JSONSerializer.Serialize(OSInfoBM);
                result = await SSLPostAsync("/api/SoftwareClients/Supplement2", jsonBM);
            }
            if (!result.Item1)
            {
                throw new SystemException(result.Item2);
            }
            LoginDTO dto = HSSL.JSONSerializer.Deserialize<LoginDTO>(result.Item2);
            if (step == 1)
            {
                // Only the cookie named .AspNet.ApplicationCookie is kept. If it is absent, the
                // earlier ApplicationCookie stays.
                foreach (Cookie item in result.Item3)
                    if (item.Name == ".AspNet.ApplicationCookie")
                    {
                        ApplicationCookie = item;
                        break;
                    }
            }
            return dto;
        }

        /// <summary>
        /// Turns the server's instruction into on-screen feedback. Several cases pause the calling
        /// thread for one second, then open the page named by Parameter. Instructions not listed,
        /// including a repeated Supplement, do nothing. Only Welcome sets WelcomeInfo and so logs
        /// the user in.
        /// </summary>
        private void HandleLoginDTO(LoginDTO dto)
        {
            switch (dto.Instruction)
            {
                case EInstruction.LoginFailed:
                case EInstruction.LockedOut:
                    ShowMessage(dto.Parameter, Brushes.Orange);
                    break;
                case EInstruction.ConfirmEmail:
                    ShowMessage("请先登入网站确认您的邮箱地址。", Brushes.Blue);
                    Thread.Sleep(1000);
                    HApp.TryOpenURL(dto.Parameter);
                    break;
                case EInstruction.CompleteProfile:
                    ShowMessage("请先登入网站完善您的个人资料。", Brushes.Blue);
                    Thread.Sleep(1000);
                    HApp.TryOpenURL(dto.Parameter);
                    break;
                case EInstruction.AuditTimeout:
                    ShowMessage("您的资料审核超时，请与我们联系。", Brushes.Blue);
                    Thread.Sleep(1000);
                    HApp.TryOpenURL(dto.Parameter);
                    break;
                case EInstruction.UsedOut:
                    ShowMessage("你的次数已用完或已到期，请重新领取。", Brushes.Blue);
                    Thread.Sleep(1000);
                    HApp.TryOpenURL(dto.Parameter);
                    break;
                case EInstruction.Welcome:
                    WelcomeInfo = HSSL.JSONSerializer.Deserialize<WelcomeInfo>(dto.Parameter);
                    break;
            }
        }
        /// <summary>
        /// Saves a copy without the password or the remember flag. The bound fields keep their
        /// values for this session.
        /// </summary>
        public void CancelAutoLogin()
        {
            LoginBM clone = this.LoginBM.Clone() as LoginBM;
            clone.RememberMe = false;
            clone.Password = null;
            SaveUserProfile(clone);
        }
        private void SaveUserProfile(LoginBM vLoginBM)
        {
            string plainText;
            using (StringWriter sw = new StringWriter())
            {
                // XML first, then encryption. This is the reverse of the decrypt-and-deserialize
                // steps in InitLoginBM.
                XmlSerializer.Serialize(sw, vLoginBM);
                plainText = sw.ToString();
            }
            bool result = ProfileCryptor.Encrypt(plainText, out string resultUserProfile);
            if (result) UserProfile = resultUserProfile;
            else UserProfile = null;
        }
        public void ResumeAutoLogin()
        {
            // Sets the flag on the model directly, so no AutoLogin change notification is raised.
            this.LoginBM.RememberMe = true;
            SaveUserProfile(LoginBM);
        }
        private void ShowMessage(string message, Brush foreground)
        {
            MessageText = message;
            MessageForeground = foreground;
        }

        /// <summary>
        /// Runs step 1. When the server asks for a supplement, it sends the OS details as step 2
        /// and handles that reply instead. Errors become on-screen messages and are not rethrown.
        /// </summary>
        private async Task Login()
        {
            try
            {
                LoginDTO dto = await LoginAsync(1);
                if (dto.Instruction == EInstruction.Supplement) dto = await LoginAsync(2);
                HandleLoginDTO(dto);
            }
            catch (HttpRequestException ex)
            {
                // A WebException wrapped inside an HttpRequestException goes through the same
                // display as update errors.
                if (ex.InnerException is WebException) DisplayWebException(ex.InnerException as WebException, "登录");
                else ShowMessage(ex.GetAllExceptionMessages(), Brushes.Red);
            }
            catch (Exception ex)
            {
                string errMsg = ex.GetAllExceptionMessages();
                ShowMessage(errMsg, Brushes.Red);
            }
        }

        #endregion ///////////////////////////////////////////////////////////

        #region ///////////////////////////////// 命令的行为

        private bool ClearAllCommand_CanExecute(object parameter)
        {
            // Enabled when either field has text or AutoLogin is on. With both fields empty and
            // AutoLogin off, there is nothing to clear.
            bool result = !(string.IsNullOrEmpty(AccountNo) && string.IsNullOrEmpty(Password)) || AutoLogin;
            return result;
        }

        private void ClearAllCommand_Execute(object parameter)
        {
            ShowMessage(string.Empty, Brushes.Transparent);
            // Each setter raises a notification, so both commands are re-checked as the fields are
            // cleared.
            AccountNo = null;
            Password = null;
            AutoLogin = false;
            // The empty credentials are saved, so the next start does not fill them in again.
            SaveUserProfile(LoginBM);
        }


        private bool LoginCommand_CanExecute(object parameter)
        {
            // Needs a passed or skipped update check and a non-empty account. The password is not
            // checked.
            return CheckUpdateResult && !string.IsNullOrEmpty(AccountNo);
        }

        private Task LoginCommand_Execute(object parameter)
        {
            ShowMessage(string.Empty, Brushes.Transparent);
            BusyText = "正在登录……";
            IsBusy = true;
            Task vTask;
            // Already logged in, for example with the fixed info when login is not required, so
            // only the profile is saved.
            if (IsLogined) vTask = Task.Delay(0);
            else vTask = Login();
            // The continuation runs on a thread-pool thread. It saves the profile according to
            // AutoLogin and posts IsBusy=false to the UI dispatcher. The returned task is the
            // login task, so it can finish before this continuation has run.
            vTask.ContinueWith((t) =>
            {
                if (IsLogined)
                {
                    if (!AutoLogin) CancelAutoLogin();
                    else SaveUserProfile(LoginBM);
                }
                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() => { IsBusy = false; }));
            });
            return vTask;
        }

        #endregion ///////////////////////////////////////////////////////////

        #region //////////////////////////////// 证书策略
        /// <summary>
        /// Passes the subject CN=Lorrenia and the two hex strings to PermissiveCertificatePolicy.
        /// AbolishCertificate removes the policy by that same subject.
        /// </summary>
        public void EnactCertificate()
        {
            PermissiveCertificatePolicy.Enact("CN=Lorrenia", "DE261543C98106A647130F921A436813", "60351FD83A8779516F9C0010A76F9B5783C57F08");
        }
        public void AbolishCertificate()
        {
            PermissiveCertificatePolicy.Abolish("CN=Lorrenia");
        }
        #endregion ///////////////
    }
}
