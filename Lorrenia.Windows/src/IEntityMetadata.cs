/*
 * Describes an entity by an alias and the DatabaseTableAttribute for its table.
 */
using System.Diagnostics.CodeAnalysis;
using Lorrenia.Windows;
using Lorrenia.Windows.Common;

namespace Lorrenia.Windows
{
	/// <summary>
	///	IReadOnlyEntity元数据接口
	/// </summary>
	public interface IEntityMetadata
	{
		string Alias { get; }

		DatabaseTableAttribute DatabaseTable { get; }
	}
}
