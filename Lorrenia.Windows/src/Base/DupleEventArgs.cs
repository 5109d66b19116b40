using System;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	带两项数据的事件参数
	/// </summary>
	public class DupleEventArgs<T1, T2> : EventArgs
	{
		public DupleEventArgs(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		/// <summary>
		///	第一项数据
		/// </summary>
		public T1 Item1 { get; }

		/// <summary>
		///	第二项数据
		/// </summary>
		public T2 Item2 { get; }
	}
}
