/*
 * Combines the command-entity and duplicate-entity contracts, and adds a bindable revert command
 * with its CanExecute and Execute pair.
 */
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	public interface IDuplicateCommandEntity : IEditableCommandEntity, IDuplicateEntity
	{
		#region Revert

		RelayCommand RevertCommand { get; }

		bool RevertCommand_CanExecute(object parameter);

		void RevertCommand_Execute(object parameter);

		#endregion
	}
}
