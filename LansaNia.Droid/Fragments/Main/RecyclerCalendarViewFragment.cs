/*
 * Shows a date's items in an expandable list under a calendar that slides in and out, with
 * swipe-to-refresh enabled only while the activity's app bar is fully expanded. OnCreateView
 * inflates and binds the layout and hides the calendar. ShowCalendar then slides the calendar in
 * and asks the view model for the selected date's data, using the current date on first load.
 * Picking a day stores it, sends it to the view model as text and toggles the calendar away, which
 * loads the data again. Interaction requests switch between the list and the empty text, and the
 * app-bar handler is kept in a field so OnDestroyView can remove it.
 */
using Acr.UserDialogs;
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using LansaNia.Core.ViewModels.Main;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Android.Widget;
using Android.Animation;
using MvvmCross.Presenters.Attributes;
using Google.Android.Material.AppBar;
using MvvmCross.Presenters;
using LansaNia.Droid.Activities;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using Calendar = Android.Widget.CalendarView;
using System.Linq.Expressions;
using Android.Gms.Ads;

namespace LansaNia.Droid.Fragments.Main
{
    [Register("LansaNia.Droid.Fragments.Main.RecyclerCalendarViewFragment")]
    public class RecyclerCalendarViewFragment : MvxFragment<RecyclerCalendarViewModel>
    {
        private IDisposable _itemSelectedToken;

        /// <summary>
        /// The day last picked. It stays at DateTime.MinValue, the default, until ShowCalendar or a
        /// date pick sets it.
        /// </summary>
        private DateTime _selectedDate;

        private Calendar _calendar;
        /// <summary>
        /// True while the calendar is shown at its resting position. ToggleCalendar reads it to
        /// choose the slide direction and flips it afterwards.
        /// </summary>
        private bool isCalendarUp = true;

        private MvxAdvancedExpandableRecyclerView _recyclerView;
        private TextView _emptyView;
        private EventHandler<AppBarLayout.OffsetChangedEventArgs> _appBarOffsetChanged;

        private IMvxInteraction<bool> _interaction;
        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            set
            {
                if (_interaction != null)
                    _interaction.Requested -= OnInteractionRequested;

                _interaction = value;
                _interaction.Requested += OnInteractionRequested;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var viewRoot = base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated through the binding layer with no parent, so the layout's bindings use this
            // fragment's view model; this is the view the method returns.
            var view = this.BindingInflate(Resource.Layout.FragmentRecyclerCalendarView, null);
            _emptyView = view.FindViewById<TextView>(Resource.Id.emptyText);
            _recyclerView = view.FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.fragment_list);

            if (_recyclerView != null)
            {
                _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
                _recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(layoutManager);
            }

            var set = this.CreateBindingSet<RecyclerCalendarViewFragment, RecyclerCalendarViewModel>();
            set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();

            set.Apply();

            _calendar = view.FindViewById<Calendar>(Resource.Id.fragment_calendarview);
            _calendar.DateChange += _calendar_DateChange;
            // Starts hidden; ShowCalendar makes it visible again and slides it to translation 0.
            _calendar.Visibility = ViewStates.Gone;

            // Also performs the first load: ShowCalendar sets the date to now when none was picked
            // and calls GetData, so the view model must already be available here.
            ShowCalendar();

            var swipeToRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeContainer);

            // App Visibility Appbar Event
            var mAppbarLayout = Activity.FindViewById<AppBarLayout>(Resource.Id.app_bar);
            if (mAppbarLayout != null)
            {
                // Kept so that OnDestroyView can take it off the activity's app bar again.
                _appBarOffsetChanged = (sender, args) =>
                {
                    // VerticalOffset is 0 only when the app bar is fully expanded and turns
                    // negative as it scrolls away, so refresh is off whenever the bar is even
                    // partly collapsed.
                    swipeToRefresh.Enabled = args.VerticalOffset == 0;
                };
                mAppbarLayout.OffsetChanged += _appBarOffsetChanged;
            }

            return view;
        }

        private void _calendar_DateChange(object sender, Calendar.DateChangeEventArgs e)
        {
            // The widget's month is zero-based, so month index 0 becomes 1 and index 11 becomes
            // 12.
            _selectedDate = new DateTime(e.Year, e.Month + 1, e.DayOfMonth);
            // Sent as zero-padded year-month-day text; for month 3, day 7 the string ends in
            // "-03-07".
            ViewModel.Date = _selectedDate.ToString("yyyy-MM-dd");
        
            // The calendar is showing when a day is picked, so this slides it away and reloads the
            // data for the new date.
            ToggleCalendar();
        }

        private async void OnInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (eventArgs.Value == true)
                {
                    _recyclerView.Visibility = ViewStates.Gone;
                    _emptyView.Visibility = ViewStates.Visible;
                }
                else
                {
                    _recyclerView.Visibility = ViewStates.Visible;
                    _emptyView.Visibility = ViewStates.Gone;
                }
            });
        }

        public override void OnDestroyView()
        {
            // Looks the app bar up again by id. If none was found in OnCreateView, the stored
            // handler is null and removing it changes nothing.
            var appBarLayout = Activity.FindViewById<AppBarLayout>(Resource.Id.app_bar);
            if (appBarLayout != null)
                appBarLayout.OffsetChanged -= _appBarOffsetChanged;
            base.OnDestroyView();
        }

        public override void OnStart()
        {
            base.OnStart();

            _recyclerView.ExpandableItemAdapter.ChildItemBound += ExpandableItemAdapterOnChildItemBound;
        }

        public override void OnStop()
        {
            base.OnStop();

            _recyclerView.ExpandableItemAdapter.ChildItemBound -= ExpandableItemAdapterOnChildItemBound;
        }

        private void ExpandableItemAdapterOnChildItemBound(MvxExpandableItemAdapterBoundedArgs obj)
        {
            ((MvxAdvancedRecyclerViewHolder)obj.ViewHolder).OnAttachedToWindow();
        }

        /// <summary>
        /// Clearing the listener keeps an earlier slide-out listener from hiding the calendar when
        /// this slide-in ends.
        /// </summary>
        public void ShowCalendar()
        {
            if (_calendar != null)
            {
                _calendar.Visibility = ViewStates.Visible;
                _calendar.Animate()
                  .TranslationY(0)
                  .SetDuration(400)
                  .SetListener(null);

                isCalendarUp = true;

                // DateTime.MinValue means no day has been picked yet, so the first load uses the
                // current date and time.
                if (_selectedDate == DateTime.MinValue)
                    _selectedDate = DateTime.Now;

                ViewModel.GetData(_selectedDate);
            }
        }

        /// <summary>
        /// Slides the calendar up by its own height when it is shown, or back to translation 0 when
        /// it is hidden. In both cases it then flips the flag and reloads the data for the selected
        /// date.
        /// </summary>
        public void ToggleCalendar()
        {
            if (_calendar != null)
            {
                if (isCalendarUp)
                {
                    // Before layout, Height is 0 and the slide does not move the calendar; the
                    // listener sets it to Gone when the animation ends.
                    _calendar.Animate()
                           .TranslationY(-_calendar.Height)
                           .SetDuration(400)
                           .SetListener(new CalendarAnimationListener(_calendar));
                }
                else
                {
                    // Made visible first, because the slide-out left it Gone.
                    _calendar.Visibility = ViewStates.Visible;
                    _calendar.Animate()
                           .TranslationY(0)
                           .SetDuration(400)
                           .SetListener(null);
                }

                isCalendarUp = !isCalendarUp;

                ViewModel.GetData(_selectedDate);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so Android can call it through the Java listener
        /// interface. Only OnAnimationEnd acts, setting the calendar to Gone.
        /// </summary>
        internal class CalendarAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private Calendar _calendarView;
            public CalendarAnimationListener(Calendar calendarView)
            {
                _calendarView = calendarView;
            }

            public void OnAnimationCancel(Animator animation)
            {
            }

            public void OnAnimationEnd(Animator animation)
            {
                _calendarView.Visibility = ViewStates.Gone;
            }

            public void OnAnimationRepeat(Animator animation)
            {
            }

            public void OnAnimationStart(Animator animation)
            {
            }
        }
    }
}
