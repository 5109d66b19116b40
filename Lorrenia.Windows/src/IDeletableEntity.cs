/*
 * Extends a read-only entity with deletion, either through a supplied IDataProvider or
 * synchronously. Both return a tuple of ESaveResult, the exception and the entity. It also has
 * display-name and key-string helpers and an optional write isolation level.
 */
using Lorrenia.Data;
using System;
using System.Data;
using System.Data.Common;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	/// <summary>
	///	可删除实体基接口
	/// </summary>
	public interface IDeletableEntity : IReadonlyEntity
	{
		#region Execute

		Tuple<ESaveResult, Exception, IDeletableEntity> DeleteWithDataProvider(IDataProvider dp);

		Tuple<ESaveResult, Exception, IDeletableEntity> DeleteSync();

		#endregion
		#region get

		bool CanRefresh { get; }

		Tuple<string, string> GetDisplayNamePair();

		string GetPrimeFieldsValueString();

		#endregion
		#region set

		IsolationLevel? WriteIsolationLevel { get; }

		#endregion
	}
}
