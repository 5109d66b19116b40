/*
 * Adds bindable commands for editing a collection: add, revert or remove selections, save, clear,
 * and remove one entity. It inherits both the editable collection and the deletable command
 * collection, so one object carries the load, delete, refresh and edit commands together. Save is
 * a RelayAsyncCommand; every other command declared here is a synchronous RelayCommand or
 * DelegateCommand.
 */
using System.Collections;
using System.Threading.Tasks;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IEditableCommandCollection<out E> : IEditableCollection<E>, IDeletableCommandCollection<E>, IReadonlyCommandCollection<E> where E : class, IEditableEntity
	{
		#region Execute/CanExecute

		RelayCommand AddCommand { get; }

		bool AddCommand_CanExecute(object parameter);

		void AddCommand_Execute(object parameter);

		RelayCommand<IList> RevertSelectionsCommand { get; }

		bool RevertSelectionsCommand_CanExecute(IList parameter);

		void RevertSelectionsCommand_Execute(IList parameter);

		RelayAsyncCommand SaveCommand { get; }

		bool SaveCommand_CanExecute(object parameter);

		Task SaveCommand_Execute(object parameter);

		RelayCommand<IList> RemoveSelectionsCommand { get; }

		bool RemoveSelectionsCommand_CanExecute(IList parameter);

		void RemoveSelectionsCommand_Execute(IList parameter);

		/// <summary>
		/// Like DeleteEntityCommand, this command declares only an Execute method, with no
		/// CanExecute counterpart.
		/// </summary>
		DelegateCommand<IEditableEntity> RemoveEntityCommand { get; }

		RelayCommand ClearCommand { get; }

		bool ClearCommand_CanExecute(object parameter);

		void ClearCommand_Execute(object parameter);

		void RemoveEntityCommand_Execute(IEditableEntity parameter);

		#endregion
		#region {get;}

		bool CanRemoveSelections { get; }

		bool CanClear { get; }

		bool CanAdd { get; }

		bool CanRevertSelections { get; }

		#endregion
	}
}
