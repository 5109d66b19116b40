using System;
using System.Threading.Tasks;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	异步委托命令：CanExecute为false时Execute不执行
	/// </summary>
	public class DelegateAsyncCommand<T> : CommandBase<T>
	{
		private readonly Func<T, Task> _execute;

		public DelegateAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null) : base(canExecute)
		{
			_execute = execute;
		}

		/// <summary>
		///	委托的异常经由调度器交给应用程序的未处理异常事件
		/// </summary>
		public override async void Execute(object parameter)
		{
			if (BeginExecute(parameter))
				await _execute((T)parameter);
		}
	}

	/// <summary>
	///	参数为object的异步委托命令
	/// </summary>
	public class DelegateAsyncCommand : DelegateAsyncCommand<object>
	{
		public DelegateAsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute = null) : base(execute, canExecute)
		{
		}
	}

	/// <summary>
	///	由代码刷新可执行状态的异步委托命令
	/// </summary>
	public class RelayAsyncCommand : DelegateAsyncCommand<object>
	{
		public RelayAsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute = null) : base(execute, canExecute)
		{
		}

		public override event EventHandler CanExecuteChanged
		{
			add { InvalidatedHandlers += value; }
			remove { InvalidatedHandlers -= value; }
		}

		/// <summary>
		///	引发CanExecuteChanged(是否排队于调度器)
		/// </summary>
		public void InvalidateCanExecute(bool isAsyncChecking = false)
		{
			RaiseInvalidated(isAsyncChecking);
		}
	}
}
