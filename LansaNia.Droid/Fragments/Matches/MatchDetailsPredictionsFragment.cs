/*
 * Shows a match's home, draw and away probabilities as three progress-bar charts that animate up
 * from zero. The view model's Interaction is bound one-way onto this fragment's Interaction
 * property, whose setter subscribes to its Requested event. When the view model raises a request,
 * the handler animates each chart on the main thread to the value taken from ViewModel.Event, and
 * ProgressBarAnimation moves the bar's progress frame by frame.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using LansaNia.Core.ViewModels.Main;
using LansaNia.Core.ViewModels.Matches;
using LansaNia.Droid.Activities;
using Xamarin.Essentials;
using static Android.Content.Context;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace LansaNia.Droid.Fragments.Matches
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("LansaNia.Droid.Fragments.Matches.MatchDetailsPredictionsFragment")]
    public class MatchDetailsPredictionsFragment : BaseFragment<MatchDetailsPredictionsViewModel>
    {
        /// <summary>
        /// The handler uses these in order for the home, draw and away probabilities.
        /// </summary>
        private ProgressBar pieChart1;
        private ProgressBar pieChart2;
        private ProgressBar pieChart3;

        protected override int FragmentId => Resource.Layout.match_fragment_details_predictions;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            pieChart1 = (ProgressBar)view.FindViewById(Resource.Id.pieChart1);
            pieChart2 = (ProgressBar)view.FindViewById(Resource.Id.pieChart2);
            pieChart3 = (ProgressBar)view.FindViewById(Resource.Id.pieChart3);
            ((MainActivity)Activity).ShowBackButton(true);

            var set = this.CreateBindingSet<MatchDetailsPredictionsFragment, MatchDetailsPredictionsViewModel>();
			// Applying the binding assigns the view model's interaction to the property below,
			// which is how the subscription is made.
			set.Bind(this).For(v => v.Interaction).To(viewModel => viewModel.Interaction).OneWay();
            set.Apply();
            return view;
        }

        private IMvxInteraction<bool> _interaction;
        public IMvxInteraction<bool> Interaction
        {
            get => _interaction;
            // Unsubscribing from the previous interaction stops a replaced interaction from still
            // driving the charts.
            set
            {
                if (_interaction != null) _interaction.Requested -= OnInteractionRequested ;
                _interaction = value;
                _interaction.Requested += OnInteractionRequested ;
            }
        }

        /// <summary>
        /// The bool payload is not read. Each probability must hold a value when this fires,
        /// because Value on an empty nullable throws.
        /// </summary>
        private void OnInteractionRequested(object sender, MvxValueEventArgs<bool> eventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                //Do UI changes
                updateChart(pieChart1, ViewModel.Event.HomeProbability.Value);
                updateChart(pieChart2, ViewModel.Event.DrawProbability.Value);
                updateChart(pieChart3, ViewModel.Event.AwayProbability.Value);
            });
        }

        /// <summary>
        /// The probability is read as a percentage. For example, 45.7 becomes 0.457, then 45.7, and
        /// the int cast truncates it to 45.
        /// </summary>
        public void updateChart(ProgressBar pieChart, double probability)
        {
            double progress_percentage = probability/ 100;
            int progress = (int)(progress_percentage * 100);
            // Every update starts from 0, so the bar climbs from empty each time, even when it
            // already showed a value.
            var pbAnimation = new ProgressBarAnimation(pieChart, 0, progress);
            pbAnimation.Duration = 1000;
            pieChart.StartAnimation(pbAnimation);
        }

        public class ProgressBarAnimation : Android.Views.Animations.Animation
        {
            private ProgressBar progressBar;
            private float from;
            private float to;

            public ProgressBarAnimation(ProgressBar progressBar, float from, float to)
            {
                this.progressBar = progressBar;
                this.from = from;
                this.to = to;
            }
            /// <summary>
            /// This constructor and the one after it serve Android's inflation and the JNI handle;
            /// they leave the target bar and range unset.
            /// </summary>
            public ProgressBarAnimation(Context context, Android.Util.IAttributeSet attrs)
                : base(context, attrs)
            { }
            public ProgressBarAnimation(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
                :base(javaReference, transfer)
            {}

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                base.ApplyTransformation(interpolatedTime, t);
                // This is linear interpolation. For example, going from 0 to 45 with
                // interpolatedTime at 0.5 gives 22.5, which is truncated to 22.
                float value = from + (to - from) * interpolatedTime;
                progressBar.Progress = (int)value;
            }
        }
    }
}
