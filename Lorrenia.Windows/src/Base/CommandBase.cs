using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Lorrenia.Windows.Base
{
	/// <summary>
	///	命令基类：同步与异步委托命令共用的可执行判断、Executing事件与CanExecuteChanged事件
	/// </summary>
	public abstract class CommandBase<T> : ICommand
	{
		private readonly Func<T, bool> _canExecute;

		/// <summary>
		///	创建命令之线程（UI线程）的调度器，InvalidateCanExecute(true)排队于此
		/// </summary>
		private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

		protected CommandBase(Func<T, bool> canExecute)
		{
			_canExecute = canExecute;
		}

		/// <summary>
		///	即将执行委托之前发生（界面在此移动焦点，使未提交的绑定先写回）
		/// </summary>
		public event EventHandler Executing;

		/// <summary>
		///	随 CommandManager.RequerySuggested 发生；由代码刷新的命令重写为只由 InvalidateCanExecute 引发
		/// </summary>
		public virtual event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		///	InvalidateCanExecute 引发的 CanExecuteChanged 处理程序
		/// </summary>
		protected event EventHandler InvalidatedHandlers;

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute((T)parameter);
		}

		public abstract void Execute(object parameter);

		/// <summary>
		///	可执行时引发Executing并返回true；不可执行时返回false，委托不运行
		/// </summary>
		protected bool BeginExecute(object parameter)
		{
			if (!CanExecute(parameter)) return false;

			Executing?.Invoke(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		///	立即引发CanExecuteChanged；isAsyncChecking时排队于调度器，待当前操作完成后引发
		/// </summary>
		protected void RaiseInvalidated(bool isAsyncChecking)
		{
			if (isAsyncChecking)
				_dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => RaiseInvalidated(false)));
			else
				InvalidatedHandlers?.Invoke(this, EventArgs.Empty);
		}
	}
}
