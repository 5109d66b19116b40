/*
 * Starts the program through the single-instance wrapper and drives the main window, which takes
 * its view model from the markup's DataContext and connects it to the controls. On load it sets up
 * the system menu and title, fills the password box, styles the check texts and matches auto-login
 * with the OS startup entry. It then logs in automatically when asked and refreshes the hotspot
 * state. Property changes keep the text styling and the startup entry in step, and command
 * Executing events move focus to their buttons. On unload the timers stop, the settings and the
 * encrypted login info are written to the exe configuration, and the application shuts down.
 */
using System;
using System.Windows;
using System.Security.Principal;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Window = System.Windows.Window;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using System.Net.Http;
using Lorrenia.Helpers;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Lorrenia.Windows.Base;
using Lorrenia.BizComponents;
using Lorrenia.BizComponents.Dialogs;
using Lorrenia.GUI;
using System.Configuration;

namespace D_Product
{
    /// <summary>
    /// EntryPoint definition class
    /// </summary>
    public class EntryPoint
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Passes startup and the command-line arguments to the single-instance wrapper instead
            // of creating an Application directly.
            SingleInstanceApplicationWrapper wrapper = new SingleInstanceApplicationWrapper();
            wrapper.Run(args);
        }
    }

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>获取视图模型对象</summary>
        public MainViewModel ViewModel { get; }

        /// <summary>构造函数</summary>
        public MainWindow()
        {
            InitializeComponent();

            // InitializeComponent must run first because the markup creates the MainViewModel used
            // as DataContext. Every later handler relies on this reference.
            ViewModel = (MainViewModel)DataContext;            
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;            
            ViewModel.LoginCommand.Executing += LoginCommand_Executing;
            ViewModel.LogoutCommand.Executing += LogoutCommand_Executing;
            ViewModel.StartCheckingCommand.Executing += StartCheckingCommand_Executing;
        }

        /// <summary>窗体Loaded事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds the common system menu items plus the unregister item. Clicks arrive in
            // SystemMenu_OnFireMenuItem with the item's text as the sender.
            var systemMenu = HSystemMenu.AppendCommonSystemMenuItems(this, MainViewModel.cProductPageURL);
            systemMenu.AppendMenuItem("取消注册");
            systemMenu.OnFireMenuItem += SystemMenu_OnFireMenuItem;

            Title = HAssembly.Title + " v" + HAssembly.Version;

            // PasswordBox.Password cannot be data-bound in WPF, so the saved password is copied in
            // here and copied back in pwbPassword_PasswordChanged.
            pwbPassword.Password = ViewModel.Password;

            SetCheckLoginTextsStyle();

            // Two mismatches are resolved here. If the startup entry exists but auto-login is off,
            // auto-login is turned on only when an account is saved with an empty password. If
            // auto-login is on but there is no startup entry, one is registered.
            var autoStartAppEntries = HApp.GetStartupWithOS();
            if (!ViewModel.LoginInfo.AutoLogin && autoStartAppEntries)
            {
                ///补偿用户版本升级，且是旧版升级前覆盖安装，经常覆盖安装的用户可能不会遇上，因为非旧版升级前覆盖安装。
                if (!string.IsNullOrEmpty(ViewModel.LoginInfo.AccountNo) && string.IsNullOrEmpty(ViewModel.LoginInfo.Password))
                    ViewModel.LoginInfo.AutoLogin = true;
            }
            else if (ViewModel.LoginInfo.AutoLogin && !autoStartAppEntries)
                HApp.SetStartupWithOS(true);            

            // The login is awaited so the hotspot refresh runs only after the automatic login has
            // finished.
            if (ViewModel.LoginInfo.AutoLogin)
                await ViewModel.AutoLoginAsync();

            ViewModel.RefreshHotspotOnStartup();
        }

        /// <summary>窗体激活事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void Window_Activated(object sender, EventArgs e)
        {
            // The first tray menu item switches between showing and hiding the window. An
            // activated window is visible, so the item must offer hiding.
            System.Windows.Forms.MenuItem menuItem = HSystemTrayIcon.SystemTrayIcon.NotifyIcon.ContextMenu.MenuItems[0];
            if (menuItem.Text == "显示界面")
                menuItem.Text = "隐藏界面";
        }

        /// <summary>保存设置</summary>
        public void SaveSettings()
        {
            // User-scoped settings are saved first. The login info is stored separately and
            // encrypted, in the exe's appSettings under the LoginInfo key, and that key must
            // already exist for the indexer to return an entry.
            Properties.Settings.Default.Save();

            var encryptedLoginInfo = HSSL.EncryptModel(ViewModel.LoginInfo);

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["LoginInfo"].Value = encryptedLoginInfo;
            // Modified mode writes back only the settings that changed.
            config.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>窗体Unloaded事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Timers stop before the settings are saved. Shutdown then ends the application even
            // if other windows are still open.
            ViewModel.StopTimers();
            SaveSettings();
            Application.Current.Shutdown();
        }

        /// <summary>系统菜单点击事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="args">事件数据(Item1：菜单窗体；Item2：菜单项文本)</param>
        private void SystemMenu_OnFireMenuItem(object sender, DupleEventArgs<Window, object> args)
        {
            // The sender carries the clicked item's text, not the window. Only the unregister item
            // added in Window_Loaded is handled.
            var menuText = (string)sender;
            if (menuText == "取消注册")
            {
                if (MessageBox.Show("你确定要取消注册吗？取消后会退出程序，但可以重新注册。", menuText, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                    return;

                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Clearing the stored profile removes the registration. Close then leads through
                // Window_Unloaded to saving the settings and shutting down.
                config.AppSettings.Settings["UserProfile"].Value = null;
                config.Save(ConfigurationSaveMode.Modified);

                Close();
            }            
        }

        /// <summary>超链接点击事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void hlkBuy_Click(object sender, RoutedEventArgs e)
        {
            ValidateRegistrationDlg dlg = new();
            dlg.Owner = this;
            dlg.ProductRelativeURL = MainViewModel.cProductPageURL;
            dlg.RegistrationIllustrationURL = MainViewModel.cRegistrationIllustrationURL;            

            // The dialog starts with the current e-mail address filled in. On OK, the new deadline
            // and e-mail go to the view model, and the profile is passed on encrypted for storage.
            dlg.UserProfile = new(){ EmailAddress = ViewModel.EmailAddress, };
            if (dlg.ShowDialog() == true)
            {
                ViewModel.Deadline = dlg.Deadline;
                ViewModel.EmailAddress = dlg.UserProfile.EmailAddress;

                var encryptedUserProfile = HSSL.EncryptModel(dlg.UserProfile);

                ViewModel.SaveUserProfile(encryptedUserProfile);
            }
        }

        /// <summary>数值上下调节控件值改变事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void NumericUpDown_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Runs the binding group's rules, including CheckingPeriodRule, without pushing any
            // values to the view model. An invalid period is therefore flagged as soon as a value
            // changes.
            bgCheckingPeriod.ValidateWithoutUpdate();
        }

        /// <summary>设置检查登记状态的文本样式</summary>
        private void SetCheckLoginTextsStyle()
        {
            // Adds the parts up as ulong seconds. For example, 0 h 0 m 5 s gives 5, which is below
            // the 10-second minimum, so both texts get a strike-through line; 0 h 1 m 0 s gives 60
            // and clears the decorations.
            ulong checkingPeriodSeconds = ViewModel.CheckingHours * 3600ul + ViewModel.CheckingMinutes * 60ul + ViewModel.CheckingSeconds;

            if (checkingPeriodSeconds < CheckingPeriodRule.cMinCheckingDuration)
            {
                // The pen uses the first text's foreground brush with thickness 1, and the offset
                // is 0, measured in pixels.
                TextDecoration textDecoration = new TextDecoration(TextDecorationLocation.Strikethrough, new System.Windows.Media.Pen(txbCheckLogin1.Foreground, 1), 0, TextDecorationUnit.Pixel, TextDecorationUnit.Pixel);
                txbCheckLogin1.TextDecorations.Add(textDecoration);
                txbCheckLogin2.TextDecorations.Add(textDecoration);
            }
            else
            {
                txbCheckLogin1.TextDecorations.Clear();
                txbCheckLogin2.TextDecorations.Clear();
            }
        }

        /// <summary>视图模型属性改变事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to any of the three period parts restyles the texts, and the return skips
            // the AutoLogin check.
            if (e.PropertyName == nameof(ViewModel.CheckingHours) || e.PropertyName == nameof(ViewModel.CheckingMinutes) || e.PropertyName == nameof(ViewModel.CheckingSeconds))
            {
                SetCheckLoginTextsStyle();
                return;
            }

            if(e.PropertyName == nameof(ViewModel.AutoLogin))
                HApp.SetStartupWithOS(ViewModel.AutoLogin);  
        }

        /// <summary>开始检查登录命令执行事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void StartCheckingCommand_Executing(object? sender, EventArgs e)
        {
            // Moving focus to the button takes it away from any text box being edited. In WPF this
            // commits bindings that update on LostFocus.
            btnStartChecking.Focus();
        }

        /// <summary>注销命令执行事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void LogoutCommand_Executing(object? sender, EventArgs e)
        {
            // Same focus move as in StartCheckingCommand_Executing.
            btnLogout.Focus();
        }

        /// <summary>登录命令执行事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void LoginCommand_Executing(object? sender, EventArgs e)
        {
            // Same focus move as in StartCheckingCommand_Executing.
            btnLogin.Focus();
        }

        /// <summary>密码框内容改变事件处理</summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件数据</param>
        private void pwbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Keeps the view model's password equal to the box, completing the copy started in
            // Window_Loaded.
            ViewModel.Password = pwbPassword.Password;
        }

        /// <summary>文本框获得焦点事件处理</summary>
        /// <param name="sender">发送源</param>
        /// <param name="e">事件数据</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>密码框获取焦点事件处理</summary>
        /// <param name="sender">发送源</param>
        /// <param name="e">事件数据</param>
        private void pwbPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }
    }
}
