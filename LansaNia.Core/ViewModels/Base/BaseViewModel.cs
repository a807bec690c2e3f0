/*
 * Two abstract bases over the MvvmCross view models, one without and one with a class-typed
 * navigation parameter.
 */
using MvvmCross.ViewModels;

namespace LansaNia.Core.ViewModels.Base
{
    public abstract class BaseViewModel : MvxViewModel
    {
        protected BaseViewModel()
        {
        }
    }

    public abstract class BaseViewModel<TParameter> : MvxViewModel<TParameter> where TParameter : class
    {
        protected BaseViewModel()
        {
        }
    }
}
