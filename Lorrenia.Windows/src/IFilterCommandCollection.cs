/*
 * Adds a validity flag and a settable container filter to a collection of UI filters.
 */
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IFilterCommandCollection<out T> : IFilterCollection<T> where T : class, IUIFilter
	{
		#region get

		bool AreAllValid { get; }

		IUIFilter Container { get; set; }

		#endregion
	}
}
