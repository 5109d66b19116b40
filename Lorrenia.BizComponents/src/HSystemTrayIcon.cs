using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Lorrenia.Helpers;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Forms.MenuItem;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// 系统托盘图标帮助类
    /// </summary>
    public static class HSystemTrayIcon
    {
        /// <summary>
        /// 显示托盘图标及其右键菜单：第一项显示/隐藏主窗体，另一项退出（关闭主窗体）
        /// </summary>
        /// <param name="text">图标的提示文本，为null时取程序标题</param>
        /// <param name="icon">图标，为null时取程序的图标</param>
        public static void InstallTrayIconContextMenu(string text, Icon icon)
        {
            var toggleItem = new MenuItem("隐藏界面", ToggleMainWindow);
            // 主窗体的Unloaded保存设置并关闭程序。
            var exitItem = new MenuItem("退出", (s, e) => Application.Current.MainWindow.Close());

            SystemTrayIcon.NotifyIcon = new NotifyIcon
            {
                Icon = icon ?? Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location),
                Text = text ?? HAssembly.Title,
                ContextMenu = new ContextMenu(new[] { toggleItem, exitItem }),
                Visible = true,
            };
            // 不释放图标，程序退出后托盘里仍留着它。
            Application.Current.Exit += (s, e) => SystemTrayIcon.NotifyIcon.Dispose();
        }

        /// <summary>
        /// 菜单项“隐藏界面”隐藏主窗体，“显示界面”显示并激活主窗体
        /// </summary>
        private static void ToggleMainWindow(object sender, EventArgs e)
        {
            var menuItem = (MenuItem)sender;
            Window mainWindow = Application.Current.MainWindow;

            if (menuItem.Text == "隐藏界面")
            {
                mainWindow.Hide();
                menuItem.Text = "显示界面";
            }
            else
            {
                mainWindow.Show();
                if (mainWindow.WindowState == WindowState.Minimized)
                    mainWindow.WindowState = WindowState.Normal;
                mainWindow.Activate();
                menuItem.Text = "隐藏界面";
            }
        }

        /// <summary>
        /// 系统托盘图标
        /// </summary>
        public static class SystemTrayIcon
        {
            /// <summary>托盘图标</summary>
            public static NotifyIcon NotifyIcon { get; internal set; }

            /// <summary>
            /// 显示气泡提示
            /// </summary>
            public static void DisplayBalloonText(string text, string title)
            {
                NotifyIcon.ShowBalloonTip(3000, title, text, ToolTipIcon.Info);
            }
        }
    }
}
