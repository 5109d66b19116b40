using System;
using System.Collections.Generic;
using System.Windows;

namespace Lorrenia.Helpers
{
	/// <summary>
	///	异常帮助类
	/// </summary>
	public static class HException
	{
		/// <summary>
		///	获取最内层异常
		/// </summary>
		public static Exception GetInnestException(Exception exception)
		{
			while (exception.InnerException != null)
				exception = exception.InnerException;

			return exception;
		}

		/// <summary>
		///	显示最内层异常的消息
		/// </summary>
		public static void ShowInnestException(Exception exception, string caption, MessageBoxImage icon)
		{
			MessageBox.Show(GetInnestException(exception).Message, caption, MessageBoxButton.OK, icon);
		}

		/// <summary>
		///	由外至内逐行显示所有异常的消息
		/// </summary>
		public static void ShowAllExceptions(Exception exception, string caption, MessageBoxImage icon)
		{
			var messages = new List<string>();
			for (var e = exception; e != null; e = e.InnerException)
				messages.Add(e.Message);

			MessageBox.Show(string.Join(Environment.NewLine, messages), caption, MessageBoxButton.OK, icon);
		}
	}
}
