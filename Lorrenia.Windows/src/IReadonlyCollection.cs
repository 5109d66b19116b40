/*
 * Declares a read-only collection of entities. It is initialized with an entity mode and an
 * optional page size that defaults to 0. It is then loaded synchronously, asynchronously or from
 * an IDataProvider, and LoadParameters holds named values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Lorrenia.Windows;
using Lorrenia.Windows.Common;
using Lorrenia.Data;

namespace Lorrenia.Windows
{
	public interface IReadonlyCollection<out E> : IObservableCollectionEx<E>, IContainer where E : class, IReadonlyEntity
	{
		EEntityMode? EntityMode { get; }

		/// <summary>
		///	方法 初始化(EntityMode参数, 页大小)
		/// </summary>
		void Initialize(EEntityMode entityMode, int pageSize = 0);

		bool IsInitialized { get; }

		Dictionary<string, object> LoadParameters { get; }

		#region Load

		void LoadSync();

		Task LoadAsync();

		void LoadWithDataProvider(IDataProvider dp);

		#endregion
	}
}
