/*
 * Shows one news item's details, laid out and bound by BaseFragment; each new view turns on the
 * back button, so the host must be MainActivity or the cast throws.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.News;
using LansaNia.Droid.Activities;

namespace LansaNia.Droid.Fragments.News
{
    /// <summary>
    /// The true adds this fragment to the back stack, so Back returns to the screen it replaced.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.News.NewsDetailsFragment")]
    public class NewsDetailsFragment : BaseFragment<NewsDetailsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_news_details;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ((MainActivity)Activity).ShowBackButton(true);
            return view;
        }
    }
}
