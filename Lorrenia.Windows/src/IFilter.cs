/*
 * Declares a filter that is initialized with a filter collection and generates a condition string.
 * The condition string is built from a flag and a dictionary of named parameter values.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lorrenia.Windows;
using static Lorrenia.Windows.Common.ConstantsTable;
using Lorrenia.Windows.Common;

namespace Lorrenia.Windows
{
	public interface IFilter : IInitializer<IFilterCollection<IFilter>>
	{
		#region Generate

		string GenerateConditionStr(bool vIsFinal, Dictionary<string, object> dataParameters);

		#endregion
	}
}
