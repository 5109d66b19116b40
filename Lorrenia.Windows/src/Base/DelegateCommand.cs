using System;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	委托命令：CanExecute为false时Execute不执行
	/// </summary>
	public class DelegateCommand<T> : CommandBase<T>
	{
		private readonly Action<T> _execute;

		public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null) : base(canExecute)
		{
			_execute = execute;
		}

		public override void Execute(object parameter)
		{
			if (BeginExecute(parameter))
				_execute((T)parameter);
		}
	}

	/// <summary>
	///	参数为object的委托命令
	/// </summary>
	public class DelegateCommand : DelegateCommand<object>
	{
		public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null) : base(execute, canExecute)
		{
		}
	}

	/// <summary>
	///	由代码刷新可执行状态的委托命令
	/// </summary>
	public class RelayCommand : DelegateCommand<object>
	{
		public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null) : base(execute, canExecute)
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
