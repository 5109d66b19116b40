using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Lorrenia.Windows.Controls
{
	/// <summary>
	///	窗体玻璃效果（桌面窗口管理器）帮助类
	/// </summary>
	public static class HVistaGlass
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct MARGINS
		{
			public int Left, Right, Top, Bottom;
		}

		[DllImport("dwmapi.dll", PreserveSig = false)]
		private static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS margins);

		[DllImport("dwmapi.dll", PreserveSig = false)]
		private static extern bool DwmIsCompositionEnabled();

		/// <summary>
		///	系统（Vista及以上）是否支持并开启了玻璃效果
		/// </summary>
		public static bool IsSupported => Environment.OSVersion.Version.Major >= 6 && DwmIsCompositionEnabled();

		/// <summary>
		///	把玻璃框扩展到窗体客户区；边距为-1时扩展到整个客户区
		/// </summary>
		public static void ExtendGlass(Window window, int left, int right, int top, int bottom)
		{
			IntPtr hWnd = new WindowInteropHelper(window).Handle;

			// 客户区背景透明，玻璃才能透出来。
			window.Background = Brushes.Transparent;
			HwndSource.FromHwnd(hWnd).CompositionTarget.BackgroundColor = Colors.Transparent;

			var margins = new MARGINS { Left = left, Right = right, Top = top, Bottom = bottom };
			DwmExtendFrameIntoClientArea(hWnd, ref margins);
		}
	}
}
