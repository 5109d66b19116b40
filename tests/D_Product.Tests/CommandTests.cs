using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using Lorrenia.Windows.Base;
using Xunit;

namespace D_Product.Tests
{
    /// <summary>The rules the portal commands rest on.</summary>
    public class CommandTests
    {
        [Fact]
        public void Executing_IsRaisedBeforeTheDelegateRuns()
        {
            var order = new List<string>();
            var login = new RelayAsyncCommand(p => { order.Add("login"); return Task.CompletedTask; });
            var startChecking = new RelayCommand(p => order.Add("start"));
            login.Executing += (s, e) => order.Add("login executing");
            startChecking.Executing += (s, e) => order.Add("start executing");

            login.Execute(null);
            startChecking.Execute(null);

            Assert.Equal(new[] { "login executing", "login", "start executing", "start" }, order);
        }

        [Fact]
        public void Execute_DoesNothingWhileCanExecuteIsFalse()
        {
            int runs = 0;
            var login = new RelayAsyncCommand(p => { runs++; return Task.CompletedTask; }, p => false);
            var open = new DelegateCommand(p => runs++, p => false);
            login.Executing += (s, e) => runs++;
            open.Executing += (s, e) => runs++;

            login.Execute(null);
            open.Execute(null);

            Assert.False(login.CanExecute(null));
            Assert.Equal(0, runs);
        }

        [Fact]
        public void InvalidateCanExecute_RaisesCanExecuteChangedAtOnce()
        {
            int raised = 0;
            var startChecking = new RelayCommand(p => { });
            startChecking.CanExecuteChanged += (s, e) => raised++;

            startChecking.InvalidateCanExecute();

            Assert.Equal(1, raised);
        }

        [Fact]
        public void InvalidateCanExecute_WhenAsyncChecking_RaisesCanExecuteChangedOnceTheDispatcherRuns()
        {
            int raised = 0;
            var login = new RelayAsyncCommand(p => Task.CompletedTask);
            login.CanExecuteChanged += (s, e) => raised++;

            login.InvalidateCanExecute(isAsyncChecking: true);
            Assert.Equal(0, raised);

            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);

            Assert.Equal(1, raised);
        }
    }
}
