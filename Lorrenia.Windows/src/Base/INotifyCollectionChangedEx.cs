using System.Collections.Specialized;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	INotifyCollectionChanged扩展接口
	/// </summary>
	public interface INotifyCollectionChangedEx : INotifyCollectionChanged
	{
		/// <summary>
		///	方法 CollectionChanged已激活(集合变化事件参数)
		/// </summary>
		void OnCollectionChanged(NotifyCollectionChangedEventArgs arg);
	}
}
