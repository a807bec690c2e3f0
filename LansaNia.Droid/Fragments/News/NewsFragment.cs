/*
 * Shows the news list in MainActivity's content frame: once BaseFragment has inflated and bound
 * the layout, it sets a WrapContentLinearLayoutManager on the recycler view, hands that manager
 * and the view model's fetch task and command to AddOnScrollFetchItemsListener, then turns on the
 * back button.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.News;
using LansaNia.Droid.Activities;
using LansaNia.Droid.Controls.Layout;
using LansaNia.Droid.Extensions;

namespace LansaNia.Droid.Fragments.News
{
    /// <summary>
    /// Pages of news; scrolling to the last row fetches the next page.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.News.NewsFragment")]
    public class NewsFragment : BaseFragment<NewsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_news;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            var layoutManager = new WrapContentLinearLayoutManager(Activity);
            recyclerView.SetLayoutManager(layoutManager);
            // Both are lambdas, so each call reads ViewModel's current properties rather than
            // values taken when the view was made.
            recyclerView.AddOnScrollFetchItemsListener(layoutManager, () => ViewModel.FetchNewsTask, () => ViewModel.FetchNewsCommand);

            ((MainActivity)Activity).ShowBackButton(true);
            return view;
        }
    }
}
