/*
 * Makes each row's inner MvxRecyclerView scroll horizontally. On every bind it looks for a child
 * with the nestedRecyclerView id and gives it a horizontal LinearLayoutManager before the base
 * adapter binds the row's data.
 */
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LansaNia.Droid.Controls.Adapters
{
    public class NestedHorizontalRecyclerViewAdapter : MvxRecyclerAdapter
    {
        public NestedHorizontalRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {

        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            MvxRecyclerView nestedRecyclerView = holder.ItemView.FindViewById<MvxRecyclerView>(Resource.Id.nestedRecyclerView);

            // Rows whose layout has no nested list are bound normally and left untouched.
            if (nestedRecyclerView != null)
            {
                nestedRecyclerView.HasFixedSize = true;
                // A fresh manager replaces the old one on each bind, including for recycled
                // holders. The false argument keeps left-to-right order.
                LinearLayoutManager layoutManager = new LinearLayoutManager(holder.ItemView.Context, LinearLayoutManager.Horizontal, false);
                nestedRecyclerView.SetLayoutManager(layoutManager);
            }

            // The base call comes after the layout manager is set, so the inner list already has
            // one when its items are bound.
            base.OnBindViewHolder(holder, position);
        }
    }
}
