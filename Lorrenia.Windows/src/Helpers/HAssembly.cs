using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Lorrenia.Helpers
{
	/// <summary>
	///	程序集信息帮助类
	/// </summary>
	public static class HAssembly
	{
		/// <summary>
		///	标题
		/// </summary>
		public static string Title { get; private set; }

		/// <summary>
		///	名称
		/// </summary>
		public static string Name { get; private set; }

		/// <summary>
		///	版本
		/// </summary>
		public static string Version { get; private set; }

		/// <summary>
		///	公司
		/// </summary>
		public static string Company { get; private set; }

		/// <summary>
		///	进程的位数（32或64）
		/// </summary>
		public static int BitBase => IntPtr.Size * 8;

		/// <summary>
		///	读取调用者所在程序集的特性；安装器在别的入口程序集下运行，所以取调用者而不取入口程序集
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitAttributes()
		{
			Assembly assembly = Assembly.GetCallingAssembly();
			AssemblyName assemblyName = assembly.GetName();

			Name = assemblyName.Name;
			Version = assemblyName.Version.ToString();
			Title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? Name;
			Company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
		}
	}
}
