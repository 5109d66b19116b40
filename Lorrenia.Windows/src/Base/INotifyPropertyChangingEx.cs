/*
 * Declares a hook that runs before a property changes, taking the old value, the new value and the
 * property name, and returning a bool.
 */
using System.ComponentModel;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	INotifyPropertyChanging扩展接口
	/// </summary>
	public interface INotifyPropertyChangingEx : INotifyPropertyChanging
	{
		bool OnPropertyChanging<T>(T oldValue, T newValue, string propertyName);
	}
}
