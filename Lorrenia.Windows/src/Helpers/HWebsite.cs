using System.Configuration;
using System.Diagnostics;

namespace Lorrenia.Helpers
{
	/// <summary>
	///	厂商网站帮助类：基地址读自程序配置 appSettings 的 WebsiteBaseAddress
	/// </summary>
	public static class HWebsite
	{
		/// <summary>
		///	由相对地址得到网站的绝对地址
		/// </summary>
		public static string GetURL(string relativeURL)
		{
			return ConfigurationManager.AppSettings["WebsiteBaseAddress"].TrimEnd('/') + relativeURL;
		}

		/// <summary>
		///	用默认浏览器打开网站的相对地址
		/// </summary>
		public static void Open(string relativeURL)
		{
			Process.Start(GetURL(relativeURL));
		}
	}
}
