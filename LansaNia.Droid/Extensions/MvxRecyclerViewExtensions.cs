/*
 * Adds an endless-scroll hook to an MvxRecyclerView. When the scroll listener raises its load-more
 * event, the fetch command runs unless the last fetch task is still pending. The task and the
 * command are read through delegates when the event fires, so the view model's current values are
 * used.
 */
using System;
using System.Windows.Input;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.ViewModels;
using LansaNia.Droid.Controls.RecyclerView;

namespace LansaNia.Droid.Extensions
{
    public static class MvxRecyclerViewExtensions
    {
        public static void AddOnScrollFetchItemsListener(
            this MvxRecyclerView recyclerView,
            LinearLayoutManager linearLayoutManager,
            Func<MvxNotifyTask> fetchItemsTaskCompletionFunc,
            Func<ICommand> fetchItemsCommandFunc)
        {
            var onScrollListener = new RecyclerViewOnScrollListener(linearLayoutManager);
            onScrollListener.LoadMoreEvent += (sender, e) =>
            {
                var taskCompletion = fetchItemsTaskCompletionFunc();
                // A null task means no fetch has started yet. A finished task allows the next
                // fetch to run.
                if (taskCompletion == null || !taskCompletion.IsNotCompleted)
                {
                    var fetchItemsCommand = fetchItemsCommandFunc();
                    fetchItemsCommand.Execute(null);
                }
            };
            recyclerView.AddOnScrollListener(onScrollListener);
        }
    }
}
