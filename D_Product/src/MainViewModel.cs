/*
 * Holds the view model's state: portal constants, two one-second dispatcher timers with their
 * counters, and bindable properties that raise change notifications. The constructor wires the
 * commands and the property-changed handler, creates both timers stopped, then splits the saved
 * check period into hour, minute and second fields. Credentials and the auto-login flag live on a
 * replaceable LoginInfo object. The hotspot-check flag reads and writes application settings
 * directly.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using D_Product.Properties;
using Lorrenia.Windows.Base;

namespace D_Product
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Relative paths handed to the welcome dialog as its product and registration pages.
        /// </summary>
        public const string cRegistrationIllustrationURL = "/nd.jsp?id=24";
        public const string cProductPageURL = "/pd.jsp?id=13";
        /// <summary>
        /// Base address for login and logout. CheckIsLogined also treats a probe reply containing
        /// this text as logged out.
        /// </summary>
        private const string cDrcomURL = "https://portal.campus.example";
        /// <summary>
        /// Applied as HttpClient.Timeout to every request; exceeding it surfaces as
        /// TaskCanceledException.
        /// </summary>
        private const byte cHttpTimeoutSeconds = 10;

        /// <summary>
        /// _loginedTimer advances the shown logged-in time and _checkLoginTimer drives the periodic
        /// online check. Both run on the main window's dispatcher.
        /// </summary>
        private readonly DispatcherTimer _loginedTimer;
        private readonly DispatcherTimer _checkLoginTimer;
        /// <summary>
        /// Seconds since login and seconds left until the next check. The check counter is
        /// unsigned, so it must not be decremented at zero.
        /// </summary>
        private ulong _loginedCounter;
        private ulong _checkLoginCounter;
        /// <summary>
        /// Set once the registration countdown has logged out, so the welcome flow skips its own
        /// logout.
        /// </summary>
        private bool _hasLogoutedInitially;

        private LoginInfo _LoginInfo = new();
        private string _EmailAddress;
        private byte _CheckingHours;
        private byte _CheckingMinutes;
        private byte _CheckingSeconds;
        private bool _IsBusy;
        private string _BusyText;
        private string _LoginedDuration;
        private DateTime? _Deadline;
        private TimeSpan? _CheckingCountdown;
        private string _SSID;
        private string _PassPhrase;
        private bool _IsHotspotOpen;
        private bool _SupportWIFI;

        /// <summary>
        /// Application.Current.MainWindow must already exist, since both timers bind to its
        /// dispatcher.
        /// </summary>
        public MainViewModel()
        {
            SetupCommands();
            PropertyChanged += MainViewModel_PropertyChanged;

            _loginedTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, LoginedTimer_Ticked, Application.Current.MainWindow.Dispatcher);
            // The DispatcherTimer constructor that takes a callback starts the timer, so IsEnabled
            // is set false right away to keep it idle until login or Start.
            _loginedTimer.IsEnabled = false;
            _checkLoginTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, CheckLoginTimer_Ticked, Application.Current.MainWindow.Dispatcher);
            _checkLoginTimer.IsEnabled = false;

            // Splits the saved total, e.g. 5430 seconds gives 1 h 30 min 30 s. Writing the backing
            // fields sends no notifications during construction. Totals of a day or more lose the
            // day part, since only Hours is read.
            TimeSpan totalSpan = TimeSpan.FromSeconds(Settings.Default.CheckLoginTotalSeconds);
            _CheckingHours = (byte)totalSpan.Hours;
            _CheckingMinutes = (byte)totalSpan.Minutes;
            _CheckingSeconds = (byte)totalSpan.Seconds;
        }

        #region Properties

        /// <summary>
        /// An empty LoginInfo until App assigns the saved one. Assigning it makes the window reread
        /// every binding and re-evaluates the Login command. AutoLogin is not raised by name, so the
        /// run-at-logon entry stays as it was until Window_Loaded reconciles it.
        /// </summary>
        public LoginInfo LoginInfo
        {
            get { return _LoginInfo; }
            set
            {
                _LoginInfo = value;
                OnPropertyChanged(string.Empty);
                LoginCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// Raises only HasUserRegistered, which triggers the command re-evaluation in
        /// MainViewModel_PropertyChanged.
        /// </summary>
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set
            {
                _EmailAddress = value;
                OnPropertyChanged(nameof(HasUserRegistered));
            }
        }

        /// <summary>
        /// True for any non-empty address, including the fixed one set when the dialog returns no
        /// profile.
        /// </summary>
        public bool HasUserRegistered
        {
            get { return !string.IsNullOrEmpty(_EmailAddress); }
        }

        /// <summary>
        /// Setters of this kind raise only on a real change, so assigning the same value re-queries
        /// no commands.
        /// </summary>
        public byte CheckingHours
        {
            get { return _CheckingHours; }
            set
            {
                if (_CheckingHours != value)
                {
                    _CheckingHours = value;
                    OnPropertyChanged(nameof(CheckingHours));
                }
            }
        }

        public byte CheckingMinutes
        {
            get { return _CheckingMinutes; }
            set
            {
                if (_CheckingMinutes != value)
                {
                    _CheckingMinutes = value;
                    OnPropertyChanged(nameof(CheckingMinutes));
                }
            }
        }

        public byte CheckingSeconds
        {
            get { return _CheckingSeconds; }
            set
            {
                if (_CheckingSeconds != value)
                {
                    _CheckingSeconds = value;
                    OnPropertyChanged(nameof(CheckingSeconds));
                }
            }
        }

        public string AccountNo
        {
            // These wrapper properties read and write the current LoginInfo, which is never null.
            get { return LoginInfo.AccountNo; }
            set
            {
                if (LoginInfo.AccountNo != value)
                {
                    LoginInfo.AccountNo = value;
                    OnPropertyChanged(nameof(AccountNo));
                }
            }
        }

        public string Password
        {
            get { return LoginInfo.Password; }
            set
            {
                if (LoginInfo.Password != value)
                {
                    LoginInfo.Password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        public bool AutoLogin
        {
            get { return LoginInfo.AutoLogin; }
            set
            {
                if (LoginInfo.AutoLogin != value)
                {
                    LoginInfo.AutoLogin = value;
                    OnPropertyChanged(nameof(AutoLogin));
                }
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        public string BusyText
        {
            get { return _BusyText; }
            set
            {
                if (_BusyText != value)
                {
                    _BusyText = value;
                    OnPropertyChanged(nameof(BusyText));
                }
            }
        }

        public string LoginedDuration
        {
            get { return _LoginedDuration; }
            set
            {
                if (_LoginedDuration != value)
                {
                    _LoginedDuration = value;
                    OnPropertyChanged(nameof(LoginedDuration));
                }
            }
        }

        /// <summary>
        /// Raises on every assignment, even when the value is unchanged.
        /// </summary>
        public DateTime? Deadline
        {
            get { return _Deadline; }
            set
            {
                _Deadline = value;
                OnPropertyChanged(nameof(Deadline));
            }
        }

        public TimeSpan? CheckingCountdown
        {
            get { return _CheckingCountdown; }
            set
            {
                _CheckingCountdown = value;
                OnPropertyChanged(nameof(CheckingCountdown));
            }
        }

        /// <summary>
        /// Reads and writes Settings.Default directly instead of a backing field.
        /// </summary>
        public bool CheckWIFIHotspot
        {
            get { return Settings.Default.CheckWIFIHotspot; }
            set
            {
                if (Settings.Default.CheckWIFIHotspot != value)
                {
                    Settings.Default.CheckWIFIHotspot = value;
                    OnPropertyChanged(nameof(CheckWIFIHotspot));
                }
            }
        }

        public string SSID
        {
            get { return _SSID; }
            set
            {
                if (_SSID != value)
                {
                    _SSID = value;
                    OnPropertyChanged(nameof(SSID));
                }
            }
        }

        public string Passphrase
        {
            get { return _PassPhrase; }
            set
            {
                if (_PassPhrase != value)
                {
                    _PassPhrase = value;
                    OnPropertyChanged(nameof(Passphrase));
                }
            }
        }

        /// <summary>
        /// Private, yet its notification still reaches MainViewModel_PropertyChanged and re-queries
        /// Open and Close.
        /// </summary>
        private bool IsHotspotOpen
        {
            get { return _IsHotspotOpen; }
            set
            {
                if (_IsHotspotOpen != value)
                {
                    _IsHotspotOpen = value;
                    OnPropertyChanged(nameof(IsHotspotOpen));
                }
            }
        }

        /// <summary>
        /// Set true by each successful refresh and false by a failed one; it gates RefreshCommand.
        /// </summary>
        public bool SupportWIFI
        {
            get { return _SupportWIFI; }
            set
            {
                if (_SupportWIFI != value)
                {
                    _SupportWIFI = value;
                    OnPropertyChanged(nameof(SupportWIFI));
                }
            }
        }

        #endregion
    }
}
