/*
 * Starts the WPF program after an expiry check, then takes one of two paths: a delayed-launch mode
 * driven by command-line arguments, or decrypting the stored login settings into a new main window
 * and showing it. Unhandled dispatcher exceptions are recorded in HasUnhandledException, which the
 * single-instance wrapper reads. Window settings are saved when Windows logs off or shuts down.
 * Shutdown code 1 means startup was refused, and code 2 means an exception occurred before any
 * main window existed.
 */
using System.Configuration;
using System.Windows;
using System;

namespace D_Product
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 用于表明WPF界面是否出现'未处理异常'的布尔值。
        /// 本类中使用。
        /// </summary>
        public bool HasUnhandledException { get; private set; }

        /// <summary>
        /// 该常量为程序设置自动失效之截止日期。
        /// </summary>
        /// <remarks>
        /// 2021-04-28；2022-04-24；2022-10-23；2023-04-23；2024-02-12；2025-06-30。
        /// </remarks>
        public static readonly DateTime cDeadline = new(2025, 6, 30);

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 在应用程序的启动事件中（App_Startup）尽可能先执行此语句。
            Lorrenia.Helpers.HAssembly.InitAttributes();

            // 判断程序是否不幸到达截止日期，如何。
            if (Lorrenia.BizComponents.HApp.CheckDeadline(cDeadline, null) == false)
            {
                Shutdown(1);
                return;
            }

            // 该启动程序的监控模式。
            // /wait耗秒名“启动程序之路径\程序名exe”。
            var lArgs = Environment.GetCommandLineArgs();
            // Element 0 is the executable path, so "/wait 2000 C:\dir\" sleeps 2000 ms and then
            // opens C:\dir\ maximized because it ends with a backslash. With exactly three
            // arguments the program sleeps and then continues into normal mode.
            if (lArgs.Length >= 3 && lArgs[1] == "/wait")
            {
                // A delay that is not an integer skips the sleep instead of failing.
                if (int.TryParse(lArgs[2], out int milliseconds))
                {
                    System.Threading.Thread.Sleep(milliseconds);
                }
                if (lArgs.Length > 3)
                {
                    string startname = lArgs[3];
                    System.Diagnostics.ProcessStartInfo psi = new(startname);
                    if (startname.EndsWith("\\"))
                    {
                        psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
                    }

                    System.Diagnostics.Process.Start(psi);
                    Shutdown(1);
                    return;
                }
            }

            // 该启动程序的正常模式。
            // 初始化非对称公共加密器。
            // 如未初始化就不能进行解密。
            if (Lorrenia.BizComponents.HSSL.InitializeAsymPublicEncoder() == false)// 初始化不成功。
            {
                // The login decryption below depends on this encoder, so the program stops before
                // creating any window if it cannot be set up.
                Shutdown(1);
                return;
            }

            Lorrenia.BizComponents.HSystemTrayIcon.
                InstallTrayIconContextMenu(null, null);

            MainWindow lMainWindow = new();

            // 从配置中读出登录信息，并进行设置。
            lMainWindow.ViewModel.LoginInfo =
                Lorrenia.BizComponents.HSSL.
                DecryptModel
                <LoginInfo>(
                ConfigurationManager.AppSettings["LoginInfo"],// 加密后的明文。
                true);
            // An empty stored password is held as null instead.
            if (lMainWindow.ViewModel.LoginInfo.Password == string.Empty)
            {
                lMainWindow.ViewModel.LoginInfo.Password = null;
            }

            MainWindow = lMainWindow;
            MainWindow.Show();
        }

        private void Application_DispatcherUnhandledException(object sender
            , System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The flag is set first so that a later launch can detect the fault even when a main
            // window exists.
            HasUnhandledException = true;
            Lorrenia.BizComponents.HApp.HandleApplicationFinalException(e);

            // With no main window there is nothing left to keep running, so the process exits with
            // code 2.
            if (MainWindow == null)
            {
                Shutdown(2);
            }
        }

        /// <summary>
        /// Other session-ending reasons leave settings unsaved, and a null MainWindow means startup
        /// never reached the window.
        /// </summary>
        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // 选择正常关闭，并保存提示关闭该信息。
            if (e.ReasonSessionEnding == ReasonSessionEnding.Logoff
                || e.ReasonSessionEnding == ReasonSessionEnding.Shutdown)
            {

                // 如果是程序异常终止，就无须保存一些信息。
                if (MainWindow != null)
                {
                    (MainWindow as MainWindow).SaveSettings();
                }
            }
        }

    }
}
