/*
 * Connects the window's commands to a broadband login portal and a local WIFI hotspot. Login and
 * logout first call CheckIsLogined, which reads a page from a connectivity-test host and decides
 * from whether the reply contains the portal address. A successful login starts the one-second
 * logged-in timer. If no profile is registered yet, the welcome dialog opens alongside a
 * five-minute countdown that logs the account out when registration is not finished. The periodic
 * check counts the saved seconds down, logs in again if the account dropped, can silently reopen
 * the hotspot, then restarts. Property-change notifications decide which commands are re-queried.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using D_Product.Properties;
using Lorrenia.BizComponents.Dialogs;
using static Lorrenia.BizComponents.HSystemTrayIcon;
using Lorrenia.Helpers;
using Lorrenia.Windows.Base;
using HotspotTuple = System.Tuple<string, string, bool>;

namespace D_Product
{
    public partial class MainViewModel : ViewModelBase
    {
        #region Command

        /// <summary>
        /// Assigned by SetupCommands, which the constructor calls before subscribing to
        /// PropertyChanged, so the handler below can always reach them.
        /// </summary>
        public RelayAsyncCommand LoginCommand { get; private set; }
        public DelegateAsyncCommand LogoutCommand { get; private set; }
        public RelayCommand OpenCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        public DelegateCommand RefreshCommand { get; private set; }
        public RelayCommand StartCheckingCommand { get; private set; }
        public DelegateCommand StopCheckingCommand { get; private set; }

        private void SetupCommands()
        {
            LoginCommand = new RelayAsyncCommand(LoginCommand_Execute, LoginCommand_CanExecute);
            LogoutCommand = new DelegateAsyncCommand(LogoutCommand_Execute);
            OpenCommand = new RelayCommand(OpenCommand_Execute, OpenCommand_CanExecute);
            CloseCommand = new RelayCommand(CloseCommand_Execute, CloseCommand_CanExecute);
            RefreshCommand = new DelegateCommand(RefreshCommand_Execute, RefreshCommand_CanExecute);
            StartCheckingCommand = new RelayCommand(StartCheckingCommand_Execute, StartCheckingCommand_CanExecute);
            StopCheckingCommand = new DelegateCommand(StopCheckingCommand_Execute, StopCheckingCommand_CanExecute);
        }

        /// <summary>
        /// Checks only that both credentials are non-empty; the actual online state is probed when
        /// the command runs, not here.
        /// </summary>
        private bool LoginCommand_CanExecute(object parameter)
        {
            return !string.IsNullOrEmpty(AccountNo) && !string.IsNullOrEmpty(Password);
        }

        /// <summary>
        /// Branches on the probe result. Disconnected warns and resets the logged-in timer. Logined
        /// runs the registration flow when no profile exists, otherwise it only tells the user no
        /// repeat login is needed. Logouted and Timeout both fall through to posting the login
        /// form.
        /// </summary>
        private async Task LoginCommand_Execute(object parameter)
        {
            // 检查是否已登录
            ECheckLoginedResult checkResult = await CheckIsLogined();

            if (checkResult == ECheckLoginedResult.Disconnected)
            {
                // The message box is shown through the application dispatcher so it runs on the UI
                // thread, whichever thread resumes after the await.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show("网络的物理连接已断开，请先连接！", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                });

                ResetTimer();
            }
            else if (checkResult == ECheckLoginedResult.Logined)
            {
                if (!HasUserRegistered)
                {
                    await CheckUpdateAndValidateRegistration();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("宽带帐号已登录，无需重复操作！", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    });
                }
            }
            else
            {
                // Timeout lands here as well as Logouted, so a slow probe still leads to a login
                // attempt.
                await LoginAsync();
            }

        }

        /// <summary>
        /// Mirrors login. Disconnected and Logouted only inform the user and reset the logged-in
        /// timer. Logined and Timeout both go on to the logout request with the success text.
        /// </summary>
        private async Task LogoutCommand_Execute(object parameter)
        {
            // 检查是否已登录
            ECheckLoginedResult checkResult = await CheckIsLogined();

            if (checkResult == ECheckLoginedResult.Disconnected)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show("网络的物理连接已断开！", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                });

                ResetTimer();
            }
            else if (checkResult == ECheckLoginedResult.Logouted)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show("宽带帐号已登出，无需重复操作！", HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                });

                ResetTimer();
            }
            else
            {
                await LogoutAsync("登出成功！");
            }

        }

        /// <summary>
        /// Needs a registered user, a non-empty SSID and a non-empty passphrase, with the hotspot
        /// off. Close uses the same test with IsHotspotOpen inverted, so at most one of the two is
        /// enabled at a time.
        /// </summary>
        private bool OpenCommand_CanExecute(object parameter)
        {
            return HasUserRegistered
                && !string.IsNullOrEmpty(SSID) && !string.IsNullOrEmpty(Passphrase)
                && !IsHotspotOpen;
        }

        /// <summary>
        /// Shows the busy overlay, then gives WIFIHotspotManager.Open a callback. The callback
        /// clears the busy state and stores the outcome in IsHotspotOpen on the UI thread. That in
        /// turn re-queries Open and Close through the property-changed handler. The parameter is
        /// not read.
        /// </summary>
        private void OpenCommand_Execute(object parameter)
        {
            IsBusy = true;
            BusyText = "正在打开WIFI热点……";

            WIFIHotspotManager.Open( done =>
            {
                IsBusy = false;
                BusyText = null;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsHotspotOpen = done;
                }));
            });
        }

        private bool CloseCommand_CanExecute(object parameter)
        {
            return HasUserRegistered
                && !string.IsNullOrEmpty(SSID) && !string.IsNullOrEmpty(Passphrase)
                && IsHotspotOpen;
        }

        /// <summary>
        /// The callback's flag reports whether closing succeeded. The hotspot therefore counts as
        /// open only when it did not: done false leaves IsHotspotOpen true.
        /// </summary>
        private void CloseCommand_Execute(object parameter)
        {
            IsBusy = true;
            BusyText = "正在关闭WIFI热点……";

            WIFIHotspotManager.Close(done =>
            {
                IsBusy = false;
                BusyText = null;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsHotspotOpen = !done;
                }));
            });
        }

        /// <summary>
        /// A failed refresh clears SupportWIFI, which disables this command in the UI. The direct
        /// calls from the check timer and from startup skip this test.
        /// </summary>
        private bool RefreshCommand_CanExecute(object parameter)
        {
            return SupportWIFI;
        }

        /// <summary>
        /// The parameter chooses how problems are reported. Null uses message boxes; "no message"
        /// stays silent on an exception. "popup" and any other string show exceptions as tray
        /// balloons, but only "popup" also reports a missing network.
        /// </summary>
        private void RefreshCommand_Execute(object parameter)
        {
            var mode = (string)parameter;

            HotspotTuple tuple;

            try
            {
                tuple = WIFIHotspotManager.Refresh();
            }
            catch (Exception ex)
            {
                // Any exception marks the adapter as unsupported and switches off the
                // hotspot-check setting, so later check cycles skip the hotspot.
                SupportWIFI = false;
                CheckWIFIHotspot = false;

                if (mode == "no message") return;

                string message;
                // An exception whose message contains this particular code gets a fixed adapter
                // text. Any other exception shows its innermost exception's message.
                if (ex.Message.Contains("0x80070490"))
                    message = "本机的网络适配器（网卡）不支持WIFI热点。";
                else
                    message = HException.GetInnestException(ex).Message;

                if (mode == null)
                    MessageBox.Show(message, "刷新WIFI热点", MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                    SystemTrayIcon.DisplayBalloonText(message, "刷新WIFI热点");

                return;
            }

            SupportWIFI = true;

            // A null tuple is reported as no network; SSID, passphrase and open state then keep
            // their previous values.
            if (tuple == null)
            {
                if (mode == null)
                    MessageBox.Show("当前无网络！", "刷新WIFI热点", MessageBoxButton.OK, MessageBoxImage.Warning);
                else if (mode == "popup")
                    SystemTrayIcon.DisplayBalloonText("当前无网络！", "刷新WIFI热点");
            }
            else
            {
                // Items are taken as SSID, passphrase and open flag. Each changed value re-queries
                // Open and Close.
                SSID = tuple.Item1;
                Passphrase = tuple.Item2;
                IsHotspotOpen = tuple.Item3;
            }
        }

        /// <summary>
        /// Requires a registered user, a period of at least cMinCheckingDuration seconds, both
        /// credentials, and the timer not already running. For example, 0 h 2 min 30 s gives 150
        /// seconds for the comparison.
        /// </summary>
        private bool StartCheckingCommand_CanExecute(object parameter)
        {
            var timeSpan = new TimeSpan(CheckingHours, CheckingMinutes, CheckingSeconds);

            return HasUserRegistered && timeSpan.TotalSeconds >= CheckingPeriodRule.cMinCheckingDuration
                && !string.IsNullOrEmpty(AccountNo) && !string.IsNullOrEmpty(Password)
                && !_checkLoginTimer.IsEnabled;
        }

        private void StartCheckingCommand_Execute(object parameter)
        {
            // Converts the chosen period to whole seconds, e.g. 1 h 0 min 5 s gives 3605. The
            // value is saved in settings as the amount each cycle restarts from and also seeds the
            // live counter.
            CheckingCountdown = new TimeSpan(CheckingHours, CheckingMinutes, CheckingSeconds);
            Settings.Default.CheckLoginTotalSeconds =
               _checkLoginCounter = (ulong)CheckingCountdown.Value.TotalSeconds;
            _checkLoginTimer.Start();

            // Starting the timer raises no property change, so Start is re-queried explicitly to
            // reflect IsEnabled.
            StartCheckingCommand.InvalidateCanExecute(isAsyncChecking: true);
        }

        private bool StopCheckingCommand_CanExecute(object parameter)
        {
            return HasUserRegistered && _checkLoginTimer.IsEnabled;
        }

        private void StopCheckingCommand_Execute(object parameter)
        {
            _checkLoginTimer.Stop();
            // Null hides the remaining time; the saved total in settings stays as it was.
            CheckingCountdown = null;

            StartCheckingCommand.InvalidateCanExecute(isAsyncChecking: true);
        }

        #endregion Command

        /// <summary>
        /// Maps each changed property to the commands whose CanExecute reads it. Credentials affect
        /// Login and Start; registration affects Start, Open and Close. The period parts affect
        /// Start, and the hotspot fields affect Open and Close. The LoginInfo setter raises an
        /// empty name, which matches no branch, so it invalidates Login itself.
        /// </summary>
        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AccountNo) || e.PropertyName == nameof(Password))
            {
                LoginCommand.InvalidateCanExecute();
                StartCheckingCommand.InvalidateCanExecute(isAsyncChecking: true);
            }
            else if (e.PropertyName == nameof(HasUserRegistered))
            {
                StartCheckingCommand.InvalidateCanExecute(isAsyncChecking: false);
                OpenCommand.InvalidateCanExecute();
                CloseCommand.InvalidateCanExecute(isAsyncChecking: true);
            }
            else if (e.PropertyName == nameof(CheckingHours) || e.PropertyName == nameof(CheckingMinutes) || e.PropertyName == nameof(CheckingSeconds))
            {
                StartCheckingCommand.InvalidateCanExecute(isAsyncChecking: true);
            }
            else if (e.PropertyName == nameof(SSID) || e.PropertyName == nameof(Passphrase) || e.PropertyName == nameof(IsHotspotOpen))
            {
                OpenCommand.InvalidateCanExecute();
                CloseCommand.InvalidateCanExecute(isAsyncChecking: true);
            }
        }

        private void LoginedTimer_Ticked(object sender, EventArgs args)
        {
            // Adds one second per tick and shows the total as a TimeSpan string, e.g. 3725 ticks
            // display as 01:02:05.
            TimeSpan timeSpan = TimeSpan.FromSeconds(++_loginedCounter);
            LoginedDuration = timeSpan.ToString();
        }

       /// <summary>
       /// Counts down one second per tick. At zero the timer stops first: without that, a tick
       /// during the awaits below would decrement the unsigned counter past zero and wrap it. It
       /// then logs in again if the probe says logged out, optionally refreshes and reopens the
       /// hotspot silently, and restarts from the saved total.
       /// </summary>
       async private void CheckLoginTimer_Ticked(object sender, EventArgs args)
        {
            _checkLoginCounter--;
            CheckingCountdown = TimeSpan.FromSeconds(_checkLoginCounter);

            if (_checkLoginCounter == 0)
            {
                _checkLoginTimer.Stop();

                var checkResult = await CheckIsLogined();

                if (checkResult == ECheckLoginedResult.Logouted)
                    await LoginAsync();

                if (CheckWIFIHotspot)
                {
                    // The silent refresh runs first so that OpenCommand_CanExecute sees the
                    // current SSID, passphrase and open state.
                    RefreshCommand_Execute("no message");

                    if (OpenCommand_CanExecute(null))
                        OpenCommand_Execute("no message");
                }

                // The restart value comes from the settings written by
                // StartCheckingCommand_Execute, not from the current hour, minute and second
                // fields.
                _checkLoginCounter = Settings.Default.CheckLoginTotalSeconds;
                _checkLoginTimer.Start();

                CheckingCountdown = TimeSpan.FromSeconds(_checkLoginCounter);
            }
        }

        /// <summary>
        /// Fires when the five-minute registration countdown elapses and stops it so it runs once.
        /// Tag is true only while the welcome dialog is still open, so a countdown that fires after
        /// the dialog returned does nothing. Interval.Minutes supplies 5 for the message.
        /// </summary>
        async private void OnCheckRegistrationCountDown(object sender, EventArgs args)
        {
            var timer = (DispatcherTimer)sender;
            timer.Stop();

            if ((bool)timer.Tag)
            {
                await LogoutAsync($"在{timer.Interval.Minutes}分钟内您还未完成注册，宽带帐号已登出！");
                // Tells CheckUpdateAndValidateRegistration the account is already logged out, so
                // it does not log out a second time.
                _hasLogoutedInitially = true;
            }
        }

        #region Method

        /// <summary>
        /// A reply containing the portal address means Logouted; any other reply means Logined.
        /// Name-resolution failures return Disconnected silently, and other request errors return
        /// Disconnected after showing the exception. A timeout returns Timeout with a tray balloon.
        /// </summary>
        public async Task<ECheckLoginedResult> CheckIsLogined()
        {
            IsBusy = true;
            BusyText = "正在检查登录情况……";

            string responseString = null;

            try
            {
                using (var client = new HttpClient())
                {
                    PrepareHttpClient(client, "http://www.msftconnecttest.com"); // 微软公开的连通性测试网站地址：http://www.msftconnecttest.com/connecttest.txt
                    // The timeout set by PrepareHttpClient is what turns a slow answer into the
                    // TaskCanceledException branch.
                    responseString = await client.GetStringAsync("/redirect");
                }
            }
            catch (HttpRequestException ex)
            {
                if (ex.InnerException is WebException wex && wex.Status == WebExceptionStatus.NameResolutionFailure)
                    return ECheckLoginedResult.Disconnected;

                HException.ShowAllExceptions(ex, HAssembly.Title, MessageBoxImage.Error);

                return ECheckLoginedResult.Disconnected;
            }
            catch (TaskCanceledException)
            {
                SystemTrayIcon.DisplayBalloonText("网络连接超时！", "检查登录");

                return ECheckLoginedResult.Timeout;
            }
            finally
            {
                IsBusy = false;
            }

            // responseString is non-null here because every catch branch returns.
            if (responseString.Contains(cDrcomURL))
                return ECheckLoginedResult.Logouted;
            else // 如果已经登录，则 Microsoft 会返回一个内容为“Microsoft Connect Test”的页面
                return ECheckLoginedResult.Logined;
        }

        /// <summary>
        /// Posts the login form with the current credentials. Only a success status counts as
        /// logged in and starts the logged-in timer; other statuses are silent. A request error
        /// returns at once, but a timeout still falls through to the registration check at the end.
        /// </summary>
        private async Task LoginAsync()
        {
            BusyText = "正在登录……";
            IsBusy = true;

            try
            {
                // The field names and fixed values are sent exactly as listed, in this order,
                // form-URL-encoded.
                var formContent = new List<KeyValuePair<string, string>>();
                formContent.Add(new KeyValuePair<string, string>("DDDDD", AccountNo));
                formContent.Add(new KeyValuePair<string, string>("upass", Password));
                formContent.Add(new KeyValuePair<string, string>("R1", "0"));
                formContent.Add(new KeyValuePair<string, string>("R2", ""));
                formContent.Add(new KeyValuePair<string, string>("R6", ""));
                formContent.Add(new KeyValuePair<string, string>("para", "00"));
                formContent.Add(new KeyValuePair<string, string>("0MKKey", "123456"));
                using (HttpContent httpContent = new FormUrlEncodedContent(formContent))
                using (var client = new HttpClient())
                {
                    PrepareHttpClient(client, cDrcomURL);
                    HttpResponseMessage response = await client.PostAsync("/", httpContent);

                    if (response.IsSuccessStatusCode)
                        OperateWhenLoginSuccessfully("登录成功！");
                }
            }
            catch (HttpRequestException ex)
            {
                HException.ShowAllExceptions(ex, HAssembly.Title, MessageBoxImage.Error);
                return;
            }
            catch (TaskCanceledException)
            {
                SystemTrayIcon.DisplayBalloonText("网络连接超时！", "登录帐号");
            }
            finally
            {
                IsBusy = false;
            }

            // Also runs after a non-success status or a timeout. An unregistered user therefore
            // sees the welcome dialog unless a request error returned early.
            if (!HasUserRegistered)
                await CheckUpdateAndValidateRegistration();
        }

        /// <summary>
        /// Shared by LoginAsync and AutoLoginAsync; it restarts the logged-in duration from zero.
        /// </summary>
        private void OperateWhenLoginSuccessfully(string msg)
        {
            SystemTrayIcon.DisplayBalloonText(msg, "登录帐号");

            _loginedCounter = 0;
            _loginedTimer.Start();
        }

        /// <summary>
        /// Shows the modal welcome dialog while a five-minute countdown runs; Tag true marks the
        /// dialog as open. If the dialog still holds a registration URL and did not return true,
        /// the account is logged out and the main window closes. Otherwise a changed encrypted
        /// profile is saved, and EmailAddress and Deadline are filled from the profile, or a fixed
        /// address is used when there is none. A non-empty EmailAddress makes HasUserRegistered
        /// true.
        /// </summary>
        private async Task CheckUpdateAndValidateRegistration()
        {
            var registrationCountdown = new DispatcherTimer(TimeSpan.FromMinutes(5), DispatcherPriority.Normal, OnCheckRegistrationCountDown, Application.Current.MainWindow.Dispatcher);
            registrationCountdown.Tag = true;

            var welcomeWindow = new WelcomeDialog();
            welcomeWindow.Owner = Application.Current.MainWindow;
            welcomeWindow.WelcomePictureSource = new BitmapImage(new Uri("/pictures/welcome.png", UriKind.Relative));
            welcomeWindow.CheckUpdateURL = cProductPageURL;
            welcomeWindow.RegistrationIllustrationURL = cRegistrationIllustrationURL;
            welcomeWindow.CipherUserProfile = ConfigurationManager.AppSettings["UserProfile"];
           // ShowDialog runs a nested message loop, so the countdown can fire while the dialog is
           // still up.
           bool? result = welcomeWindow.ShowDialog();

            registrationCountdown.Tag = false;

            // While the URL is still set, a dialog result of false or null is treated as
            // unfinished registration.
            if (welcomeWindow.RegistrationIllustrationURL != null && result != true)
            {
                // 登出当前账号让用户重新完成注册
                if (!_hasLogoutedInitially)
                    await LogoutAsync("您没完成注册，宽带帐号已登出！");
                Application.Current.MainWindow.Close();
                return;
            }

            // Writes the configuration file only when the dialog changed the encrypted profile.
            if (ConfigurationManager.AppSettings["UserProfile"] != welcomeWindow.CipherUserProfile)
                SaveUserProfile(welcomeWindow.CipherUserProfile);

            if (welcomeWindow.UserProfile != null)
            {
                EmailAddress = welcomeWindow.UserProfile.EmailAddress;
                Deadline = welcomeWindow.Deadline.Value;
            }
            else
            {
                await Task.Delay(100); // 等待一会，让用户看到注册成功提示
                EmailAddress = "admin@mail.example";
            }

            Greet(EmailAddress);

            // The tray text is composed from the title and email, cut to the length limit.
            string trayText = $"{HAssembly.Title} - {EmailAddress}";
            SystemTrayIcon.NotifyIcon.Text = trayText.Length > 63 ? trayText.Substring(0, 63) : trayText; // NotifyIcon.Text 的最大长度不超过 63 个字符。
        }

        /// <summary>
        /// Picks a salutation from the current hour. The ranges cover every hour from 0 to 23 once,
        /// so hello always gets a value; e.g. 17:30 takes the hour-17 branch. The user name goes in
        /// the second argument, where other calls pass a caption.
        /// </summary>
        private void Greet(string userName)
        {
            // 注意调用时的时间
            // 04:00~05:59 早上还没醒的时段
            // 06:00~07:59 刚起床不久的时段
            // 08:00~11:59 上午精力最充沛的时段
            // 12:00~12:59 午饭时间
            // 13:00~16:59 下午还能保持清醒
            // 17:00~17:59 回家有气无力时段
            // 18:00~23:59 晚上还在努力思考的时段
            // 00:00~03:59 熬夜脑子停止思考的时段

            string hello = null;
            if (4 <= DateTime.Now.Hour && DateTime.Now.Hour <= 5)
                hello = "清晨早，";
            else if (6 <= DateTime.Now.Hour && DateTime.Now.Hour <= 7)
                hello = "早上好，";
            else if (8 <= DateTime.Now.Hour && DateTime.Now.Hour <= 11)
                hello = "上午好，";
            else if (DateTime.Now.Hour == 12)
                hello = "中午好，";
            else if (13 <= DateTime.Now.Hour && DateTime.Now.Hour <= 16)
                hello = "下午好，";
            else if (DateTime.Now.Hour == 17)
                hello = "傍晚了，";
            else if (18 <= DateTime.Now.Hour && DateTime.Now.Hour <= 23)
                hello = "晚上好，";
            else if (0 <= DateTime.Now.Hour && DateTime.Now.Hour <= 3)
                hello = "夜深了，";

            string line2 = userName + "：";
            SystemTrayIcon.DisplayBalloonText(hello + "欢迎回来！", line2);
        }

        /// <summary>
        /// Requests the portal's logout page. On success it shows the given message and resets the
        /// logged-in timer. A request error shows the exception and a timeout shows a balloon. A
        /// non-success status is silent and leaves the timer running.
        /// </summary>
        public async Task LogoutAsync(string messageOnSuccess)
        {
            BusyText = "正在登出……";
            IsBusy = true;

            try
            {
                using (var client = new HttpClient())
                {
                    PrepareHttpClient(client, cDrcomURL);
                    HttpResponseMessage response = await client.GetAsync("/F.htm");

                    if (response.IsSuccessStatusCode)
                    {
                        SystemTrayIcon.DisplayBalloonText(messageOnSuccess, "登出帐号");
                        ResetTimer();
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                HException.ShowAllExceptions(ex, HAssembly.Title, MessageBoxImage.Error);
                return;
            }
            catch (TaskCanceledException)
            {
                SystemTrayIcon.DisplayBalloonText("网络连接超时！", "登出帐号");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void PrepareHttpClient(HttpClient client, string baseAddress)
        {
            client.Timeout = TimeSpan.FromSeconds(cHttpTimeoutSeconds);
            // new Uri rejects an address without a scheme before the substring below, so IndexOf
            // cannot reach it with -1.
            client.BaseAddress = new Uri(baseAddress);

            int indexDoubleSlash = baseAddress.IndexOf("://");
            client.DefaultRequestHeaders.Host = baseAddress.Substring(indexDoubleSlash + 3);
            client.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("UTF-8"));
            client.DefaultRequestHeaders.Connection.Add("Keep-Alive");
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(HAssembly.Name, HAssembly.Version + "_" + HAssembly.BitBase));
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/html"));
            client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue("zh-CN", 0.9));
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue("zh", 0.9));
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue("en", 0.8));
        }

        /// <summary>
        /// Does nothing unless the logged-in timer is running. Otherwise it stops the timer, zeroes
        /// the counter and clears the shown duration.
        /// </summary>
        private void ResetTimer()
        {
            if (!_loginedTimer.IsEnabled) return;

            _loginedTimer.Stop();
            _loginedCounter = 0;
            LoginedDuration = null;
        }

        /// <summary>
        /// Opens the executable's own configuration file, sets the existing UserProfile entry and
        /// saves only modified sections. The key must already exist, because the settings indexer
        /// returns null for a missing key.
        /// </summary>
        public void SaveUserProfile(string cipherUserProfile)
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.AppSettings.Settings["UserProfile"].Value = cipherUserProfile;
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        // 自动登录并启动对帐号是否在线的实时检查
        public async Task AutoLoginAsync()
        {
            // 可能结果中有超时的
            ECheckLoginedResult checkResult = await CheckIsLogined();

            // Disconnected and Timeout do nothing here: no login and no periodic checking.
            if (checkResult == ECheckLoginedResult.Logouted)
            {
                await LoginAsync();
                // Start needs a registered user, so periodic checking begins only if registration
                // was completed during login.
                if (StartCheckingCommand_CanExecute(null))
                    StartCheckingCommand_Execute(null);
            }
            else if (checkResult == ECheckLoginedResult.Logined)
            {
                // The account is already online, so only the logged-in timer starts; the welcome
                // flow then always runs.
                OperateWhenLoginSuccessfully("宽带帐号已登录。");
                await CheckUpdateAndValidateRegistration();
                if (StartCheckingCommand_CanExecute(null))
                    StartCheckingCommand_Execute(null);
            }
        }

        public void RefreshHotspotOnStartup()
        {
            // "popup" reports failures as balloons. The hotspot then opens only when auto login
            // and hotspot checking are both on and Open is allowed.
            RefreshCommand_Execute("popup");

            if (AutoLogin && CheckWIFIHotspot && OpenCommand_CanExecute(null))
                OpenCommand_Execute(null);
        }

        /// <summary>
        /// Stops the two member timers; the registration countdown is a local timer and is not
        /// touched here.
        /// </summary>
        public void StopTimers()
        {
            _loginedTimer.Stop();
            _checkLoginTimer.Stop();
        }

        #endregion
    }

}
