using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	INotifyPropertyChanged扩展接口
	/// </summary>
	public interface INotifyPropertyChangedEx : INotifyPropertyChanged
	{
		/// <summary>
		///	方法 激活PropertyChanged(属性名)
		/// </summary>
		void OnPropertyChanged([CallerMemberName] string propertyName = null);
	}
}
