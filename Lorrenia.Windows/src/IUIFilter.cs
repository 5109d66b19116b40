/*
 * Declares a filter for the UI with change notification, a validity flag and a settable filter
 * collection as its container.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Lorrenia.Windows
{
	public interface IUIFilter : IFilter, INotifyPropertyChanged
	{
		#region get

		bool AreAllValid { get; }

		IFilterCommandCollection<IUIFilter> Container { get; set; }

		#endregion
	}
}
