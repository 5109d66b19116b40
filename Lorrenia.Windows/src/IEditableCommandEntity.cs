/*
 * Exposes an editable entity to WPF views through bindable refresh, delete and save commands. Each
 * command has a CanExecute and an Execute method that take an object parameter. Save and delete
 * also have async forms that return the ESaveResult, exception and entity tuple, with matching
 * Saved and Deleted events. There is a write-only bool Invalidate* property for each of the three
 * commands, and AreWriting and CanDelete report state.
 */
using System;
using System.Threading.Tasks;
using Lorrenia.Windows.Base;

namespace Lorrenia.Windows
{
	/// <summary>
	///	提供界面绑定命令接口
	/// </summary>
	public interface IEditableCommandEntity : IEditableEntity
	{
		#region CanExecute

		bool RefreshCommand_CanExecute(object parameter);

		bool DeleteCommand_CanExecute(object parameter);

		bool SaveCommand_CanExecute(object parameter);

		#endregion
		#region Execute

		void RefreshCommand_Execute(object parameter);

		void DeleteCommand_Execute(object parameter);

		void SaveCommand_Execute(object parameter);

		#endregion
		#region Save/Delete

		Task<Tuple<ESaveResult, Exception, IDeletableEntity>> SaveAsync();

		/// <summary>
		/// The event argument carries the same tuple type that SaveAsync returns.
		/// </summary>
		event EventHandler<SingleEventArgs<Tuple<ESaveResult, Exception, IDeletableEntity>>> Saved;

		Task<Tuple<ESaveResult, Exception, IDeletableEntity>> DeleteAsync();

		event EventHandler<SingleEventArgs<Tuple<ESaveResult, Exception, IDeletableEntity>>> Deleted;

		#endregion
		#region set

		bool InvalidateDeleteCommand { set; }

		bool InvalidateSaveCommand { set; }

		bool InvalidateRefreshCommand { set; }

		#endregion
		#region get

		bool AreWriting { get; }

		RelayCommand RefreshCommand { get; }

		bool CanDelete { get; }

		RelayCommand DeleteCommand { get; }

		RelayCommand SaveCommand { get; }

		#endregion
	}
}
