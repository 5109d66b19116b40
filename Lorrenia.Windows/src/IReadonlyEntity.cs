/*
 * Declares a read-only entity that is initialized with an entity mode and an optional bottom key
 * value. It is then loaded synchronously, asynchronously or through an IDataProvider, and each
 * load takes a read_refresh flag. One load method reads the entity and its attached data from an
 * IDataReader, and another loads independent data through a provider. It also builds key
 * parameters for a given generation, returns its primary key value, and exposes query parameters
 * and an optional read isolation level.
 */
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Lorrenia.Windows.Common;
using Lorrenia.Data;
using Lorrenia.Windows.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	/// <summary>
	///	只读实体基接口
	/// </summary>
	public interface IReadonlyEntity : IMetadataEntity, IContainer, INotifyPropertyChangedEx
	{
		#region Load

		void LoadMeAndAttachedData(IDataReader reader, bool read_refresh);

		void LoadIndependentData(IDataProvider dp, bool read_refresh);

		void LoadWithDataProvider(IDataProvider dp, bool read_refresh);

		#endregion
		#region get

		IsolationLevel? ReadIsolationLevel { get; }

		EEntityMode? EntityMode { get; set; }

		Dictionary<string, object> QueryParameters { get; }

		#endregion
		#region Initialize

		void Initialize(EEntityMode entityMode, object bottomPKValue = null);

		bool IsInitialized { get; }

		void LoadSync(bool read_refresh);

		Task LoadAsync(bool read_refresh);

		#endregion
		#region private

		DataParameter[] GeneratePrimeParameters(int generation);

		object GetPrimaryKeyValue();

		#endregion
	}
}
