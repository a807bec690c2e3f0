// Stand-in for MvvmCross's commands.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;

        public MvxCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();

        public void Execute() => _execute();
    }

    public class MvxAsyncCommand<T> : IMvxAsyncCommand
    {
        private readonly Func<T, Task> _execute;

        public MvxAsyncCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This stays true even while a run is in progress, unlike MvvmCross's async command, which
        /// refuses overlapping runs by default.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public Task ExecuteAsync(object parameter = null) => _execute((T)parameter);

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public void Execute() => Execute(null);
    }

    public class MvxAsyncCommand : MvxAsyncCommand<object>
    {
        public MvxAsyncCommand(Func<Task> execute) : base(_ => execute())
        {
        }
    }
}
