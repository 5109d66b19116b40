/*
 * Adds a bindable async load command to a read-only collection, with its CanExecute and Execute
 * pair and a CanLoad flag.
 */
using Lorrenia.Windows.Base;
using System.Threading.Tasks;

namespace Lorrenia.Windows
{
	public interface IReadonlyCommandCollection<out M> : IReadonlyCollection<M> where M : class, IReadonlyEntity
	{
		#region Execute/CanExecute

		RelayAsyncCommand LoadCommand { get; }

		bool LoadCommand_CanExecute(object parameter);

		Task LoadCommand_Execute(object parameter);

		#endregion
		#region {get;}

		bool CanLoad { get; }

		#endregion
	}
}
