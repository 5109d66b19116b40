/*
 * Declares an observable collection of filters that generates one condition string, using the same
 * signature each filter uses.
 */
using System.Collections.Generic;
using Lorrenia.Windows;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IFilterCollection<out T> : IObservableCollectionEx<T> where T : class, IFilter
	{
		#region Genereta

		string GenerateConditionStr(bool vIsFinal, Dictionary<string, object> dataParameters);

		#endregion
	}
}
