/*
 * Extends a non-generic list with covariant enumeration, change notifications, a selected item and
 * a temporary item, and bulk adding. An IList argument binds to the IList overload of AddRange,
 * because an IList is also an IEnumerable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IObservableCollectionEx<out T> : ICollection, IList, IEnumerable<T>, INotifyCollectionChangedEx, INotifyPropertyChangedEx where T : class
	{
		#region private

		T TempItem { get; }

		#endregion
		#region get

		T SelectedItem { get; }

		void AddRange(IList range);

		void AddRange(IEnumerable range);

		string ToString();

		#endregion
	}
}
