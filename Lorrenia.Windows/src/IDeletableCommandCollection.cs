/*
 * Adds bindable async commands to a deletable collection for deleting a selection, one entity or
 * all items, and for refreshing one entity or a selection. Most commands come with a CanExecute
 * and an Execute method that take the same parameter type, and Can* flags report availability.
 * Because E is covariant, a collection of a derived entity type can be used where a collection of
 * IDeletableEntity is expected.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IDeletableCommandCollection<out E> : IDeletableCollection<E>, IReadonlyCommandCollection<E>, INotifyCollectionChangedEx where E : class, IDeletableEntity
	{
		#region Execute/CanExecute

		RelayAsyncCommand<IList> DeleteSelectionsCommand { get; }

		bool DeleteSelectionsCommand_CanExecute(IList parameter);

		Task DeleteSelectionsCommand_Execute(IList parameter);

		/// <summary>
		/// Unlike the other commands, this one is a DelegateAsyncCommand and declares only an
		/// Execute method.
		/// </summary>
		DelegateAsyncCommand<IDeletableEntity> DeleteEntityCommand { get; }

		RelayAsyncCommand DeleteAllCommand { get; }

		bool DeleteAllCommand_CanExecute(object parameter);

		Task DeleteAllCommand_Execute(object parameter);

		Task DeleteEntityCommand_Execute(IDeletableEntity parameter);

		RelayAsyncCommand<IDeletableEntity> RefreshEntityCommand { get; }

		bool RefreshEntityCommand_CanExecute(IDeletableEntity parameter);

		Task RefreshEntityCommand_Execute(IDeletableEntity parameter);

		RelayAsyncCommand<IList> RefreshSelectionsCommand { get; }

		bool RefreshSelectionsCommand_CanExecute(IList parameter);

		Task RefreshSelectionsCommand_Execute(IList parameter);

		#endregion
		#region {get;}

		bool CanDeleteSelections { get; }

		bool CanDeleteAll { get; }

		bool CanRefreshEntity { get; }

		/// <summary>
		/// Takes the same result tuple that the delete methods of IDeletableEntity return, plus a
		/// bool flag.
		/// </summary>
		Action<Tuple<ESaveResult, Exception, IDeletableEntity>, bool> ReportFailureAction { get; }

		#endregion
	}
}
