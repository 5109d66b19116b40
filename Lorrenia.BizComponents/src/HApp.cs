using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Lorrenia.Helpers;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// 应用程序帮助类
    /// </summary>
    public static class HApp
    {
        /// <summary>当前用户登录时自动运行的程序所在的注册表项</summary>
        private const string cRunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// 检查截止日期：今天已过截止日期时告知用户并返回false
        /// </summary>
        /// <param name="deadline">截止日期</param>
        /// <param name="owner">提示框的所有者窗体，可为null</param>
        public static bool CheckDeadline(DateTime deadline, Window owner)
        {
            if (DateTime.Today <= deadline) return true;

            string message = $"本程序已于{deadline:yyyy-MM-dd}到期，不能再使用！";
            if (owner == null)
                MessageBox.Show(message, HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Stop);
            else
                MessageBox.Show(owner, message, HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
        }

        /// <summary>
        /// 处理界面线程的未处理异常：显示最内层异常的消息，并标为已处理
        /// </summary>
        public static void HandleApplicationFinalException(DispatcherUnhandledExceptionEventArgs e)
        {
            HException.ShowInnestException(e.Exception, HAssembly.Title, MessageBoxImage.Error);
            e.Handled = true;
        }

        /// <summary>
        /// 获取本程序是否随当前用户登录而启动
        /// </summary>
        public static bool GetStartupWithOS()
        {
            using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(cRunKeyPath))
            {
                return runKey?.GetValue(HAssembly.Name) != null;
            }
        }

        /// <summary>
        /// 设置本程序是否随当前用户登录而启动
        /// </summary>
        public static void SetStartupWithOS(bool startup)
        {
            using (RegistryKey runKey = Registry.CurrentUser.CreateSubKey(cRunKeyPath))
            {
                if (startup)
                    runKey.SetValue(HAssembly.Name, "\"" + Process.GetCurrentProcess().MainModule.FileName + "\"");
                else
                    runKey.DeleteValue(HAssembly.Name, false);
            }
        }
    }
}
