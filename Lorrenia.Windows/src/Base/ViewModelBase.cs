using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	视图模型基类
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChangedEx
	{
		/// <summary>
		///	属性已改变事件
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		///	方法 激活PropertyChanged(属性名)
		/// </summary>
		public void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
