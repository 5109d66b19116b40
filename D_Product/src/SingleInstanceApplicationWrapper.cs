/*
 * Keeps the program to one running process by letting the Visual Basic single-instance framework
 * host the WPF App. The first launch builds and runs App inside OnStartup. Each later launch is
 * routed back into this process through OnStartupNextInstance, which then either warns, ends a
 * faulted App or brings its main window forward.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows;

namespace D_Product
{
    internal class SingleInstanceApplicationWrapper : WindowsFormsApplicationBase
    {
        public SingleInstanceApplicationWrapper()
        {
            this.IsSingleInstance = true;
        }

        private App gWPFApp;

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            base.OnStartup(eventArgs);
            this.gWPFApp = new App();
            this.gWPFApp.InitializeComponent();
            // Run blocks until the WPF application shuts down, and returning false afterwards
            // keeps the base class from starting a Windows Forms loop of its own.
            this.gWPFApp.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);

            // 程序运行出现异常，已出现主窗口（界面），但没有关闭主窗口（界面）；就退出程序。
            // 不加此判断，主窗口的托盘会一拨一拨地出现。
            if (gWPFApp.MainWindow == null)
            {
                MessageBox.Show("已有实例在运行！本程序每次只运行一个实例。",
                               System.Windows.Forms.Application.ProductName, MessageBoxButton.OK,
                    MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
            // 如果窗口主界面完成了加载（主界面的Loaded已经发生），但未显示，就退出进程。
            else if (gWPFApp.MainWindow.IsLoaded && !this.gWPFApp.MainWindow.IsVisible && this.gWPFApp.HasUnhandledException)
            {
                // Exit code 3 ends an instance whose main window loaded but is hidden after an
                // unhandled exception, so a second launch does not leave a dead process behind.
                gWPFApp.Shutdown(3);
            }
            else
            {
                if (!this.gWPFApp.MainWindow.IsVisible)
                {
                    // 主窗口未显示，要显示主窗口。
                    // 不显示，脚踏两只船形式。
                    gWPFApp.MainWindow.Show();
                }
                if (gWPFApp.MainWindow.WindowState == WindowState.Minimized)
                {
                    // 如果只是主窗口最小化了，则显示。
                    gWPFApp.MainWindow.WindowState = WindowState.Normal;
                }
                // 激活主窗口。
                gWPFApp.MainWindow.Activate();
            }
        }
    }
}
