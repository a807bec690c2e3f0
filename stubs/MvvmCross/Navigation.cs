// Stand-in for MvvmCross's navigation service, presenter contract and main-thread dispatcher.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action);
    }

    /// <summary>
    /// Runs work on the thread whose synchronization context it was made on.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext _context;

        public MvxMainThreadAsyncDispatcher(SynchronizationContext context)
        {
            _context = context;
        }

        public Task ExecuteOnMainThreadAsync(Action action)
        {
            if (_context == null || SynchronizationContext.Current == _context)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _context.Post(_ =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }
    }
}

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
    }
}

namespace MvvmCross.Presenters.Attributes
{
    public abstract class MvxBasePresentationAttribute : Attribute
    {
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>;
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;

        public MvxNavigationService(IMvxViewPresenter presenter, IMvxMainThreadAsyncDispatcher dispatcher)
        {
            _presenter = presenter;
            _dispatcher = dispatcher;
        }

        public Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            return Navigate(typeof(TViewModel), viewModel => viewModel.Prepare());
        }

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>
        {
            return Navigate(typeof(TViewModel), viewModel =>
            {
                viewModel.Prepare();
                ((IMvxViewModel<TParameter>)viewModel).Prepare(parameter);
            });
        }

        /// <summary>
        /// On the main thread: the view model is made and prepared, Initialize is started and not
        /// awaited, then the presenter shows its view.
        /// </summary>
        private async Task<bool> Navigate(Type viewModelType, Action<IMvxViewModel> prepare)
        {
            // Unlike MvvmCross's navigation service, this stub raises no WillNavigate or
            // DidNavigate events. It returns true whatever the presenter does.
            await _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
                prepare(viewModel);
                MvxViewModelLoader.Start(viewModel);
                _presenter.Show(new MvxViewModelRequest(viewModelType) { ViewModelInstance = viewModel });
            });
            return true;
        }
    }
}
