/*
 * Extends a deletable collection with editing. It saves asynchronously or through an
 * IDataProvider, and both paths yield the ESaveResult, exception and entity tuple. It also commits
 * edits, either all at once or singly, rolls edits back, and removes selected items.
 * RemovedEntities, grouped under private, exposes the removed items.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Lorrenia.Data;

namespace Lorrenia.Windows
{
	public interface IEditableCollection<out E> : IDeletableCollection<E> where E : class, IEditableEntity
	{
		#region Save

		Task<Tuple<ESaveResult, Exception, IDeletableEntity>> SaveAsync();

		/// <summary>
		/// The event argument wraps the same result tuple that SaveAsync and SaveWithDataProvider
		/// return, written here with fully qualified type names.
		/// </summary>
		event global::System.EventHandler<global::Lorrenia.Windows.Base.SingleEventArgs<global::System.Tuple<global::Lorrenia.Windows.ESaveResult, global::System.Exception, global::Lorrenia.Windows.IDeletableEntity>>> Saved;

		Tuple<ESaveResult, Exception, IDeletableEntity> SaveWithDataProvider(IDataProvider provider);

		#endregion
		#region CommitEdit

		void CommitEdit();

		void CommitEditSingly();

		#endregion
		#region Remove

		void RemoveSelections(IList list);
		
		#endregion
		#region Rollback

		void RollbackEdit();

		#endregion
		#region get

		bool SaveOrder { get; }

		bool CanSave { get; }

		bool AreAnyChanged { get; }

		bool HaveAnyErrors { get; }

		#endregion
		#region private

		IList RemovedEntities { get; }

		#endregion
	}
}
