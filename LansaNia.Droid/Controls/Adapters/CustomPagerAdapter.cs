/*
 * Extends the MvvmCross caching pager adapter so that other code can reach the fragment currently
 * shown at a page position. The SparseArray mirrors the pager's lifecycle: an entry is added
 * whenever the pager instantiates a page and removed when it destroys that page.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Object = Java.Lang.Object;

namespace LansaNia.Droid.Controls.Adapters
{
    public class CustomPagerAdapter : MvxCachingFragmentStatePagerAdapter
    {
        private SparseArray<Fragment> registeredFragments = new SparseArray<Fragment>();

        public CustomPagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo) :
            base(context, fragmentManager, fragmentsInfo)
        {
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = (Fragment)base.InstantiateItem(container, position);
            // Put replaces any earlier fragment stored at the same position, so the map always
            // holds the latest instance.
            registeredFragments.Put(position, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            // The entry is removed before the base destroys the fragment, so a lookup never hands
            // back a fragment being torn down.
            registeredFragments.Remove(position);
            base.DestroyItem(container, position, @object);
        }

        public Fragment GetRegisteredFragment(int position)
        {
            // Returns null for any position the pager has not instantiated or has already
            // destroyed.
            return registeredFragments.Get(position);
        }
    }
}
