using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Lorrenia.Helpers;
using Lorrenia.Windows.Base;

namespace Lorrenia.GUI
{
    /// <summary>
    /// 窗体系统菜单：追加通用菜单项（产品主页、关于）与自定义菜单项
    /// </summary>
    public class HSystemMenu
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const uint MF_STRING = 0x0000;
        private const uint MF_SEPARATOR = 0x0800;

        /// <summary>
        /// 首个追加菜单项的命令号；系统占用命令号的低4位，故各项相隔0x10
        /// </summary>
        private const int cFirstCommandId = 0x1000;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool AppendMenu(IntPtr hMenu, uint uFlags, UIntPtr uIDNewItem, string lpNewItem);

        private readonly Window _window;
        private readonly IntPtr _hMenu;

        /// <summary>菜单项的点击处理，下标由命令号算出</summary>
        private readonly List<Action> _itemActions = new();

        private HSystemMenu(Window window)
        {
            _window = window;
            IntPtr hWnd = new WindowInteropHelper(window).Handle;
            _hMenu = GetSystemMenu(hWnd, false);
            HwndSource.FromHwnd(hWnd).AddHook(WndProc);
        }

        /// <summary>追加的菜单项被点击时发生（sender：菜单项文本；Item1：窗体；Item2：菜单项文本）</summary>
        public event EventHandler<DupleEventArgs<Window, object>> OnFireMenuItem;

        /// <summary>
        /// 给窗体的系统菜单追加通用菜单项：产品主页（网站上的相对地址）、关于
        /// </summary>
        public static HSystemMenu AppendCommonSystemMenuItems(Window window, string productRelativeURL)
        {
            var systemMenu = new HSystemMenu(window);
            AppendMenu(systemMenu._hMenu, MF_SEPARATOR, UIntPtr.Zero, null);
            systemMenu.AppendItem("产品主页", () => HWebsite.Open(productRelativeURL));
            systemMenu.AppendItem("关于", () => MessageBox.Show(window,
                $"{HAssembly.Title}{Environment.NewLine}版本：{HAssembly.Version}{Environment.NewLine}{HAssembly.Company}",
                "关于 " + HAssembly.Title, MessageBoxButton.OK, MessageBoxImage.Information));
            return systemMenu;
        }

        /// <summary>追加菜单项，点击时引发OnFireMenuItem</summary>
        public void AppendMenuItem(string text)
        {
            AppendItem(text, () => OnFireMenuItem?.Invoke(text, new DupleEventArgs<Window, object>(_window, text)));
        }

        private void AppendItem(string text, Action action)
        {
            AppendMenu(_hMenu, MF_STRING, (UIntPtr)(uint)(cFirstCommandId + 0x10 * _itemActions.Count), text);
            _itemActions.Add(action);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                int offset = ((int)wParam.ToInt64() & 0xFFF0) - cFirstCommandId;
                if (offset >= 0 && offset / 0x10 < _itemActions.Count)
                {
                    _itemActions[offset / 0x10]();
                    handled = true;
                }
            }
            return IntPtr.Zero;
        }
    }
}
