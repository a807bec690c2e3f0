/*
 * A linear layout manager that catches any exception thrown while laying out children. It logs the
 * exception at debug level and does not pass it on, so that layout pass ends early.
 */
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace LansaNia.Droid.Controls.Layout
{
    public class WrapContentLinearLayoutManager : LinearLayoutManager
    {
        public WrapContentLinearLayoutManager(Context context) : base(context)
        {
        }

        public override void OnLayoutChildren(AndroidX.RecyclerView.Widget.RecyclerView.Recycler recycler, AndroidX.RecyclerView.Widget.RecyclerView.State state)
        {
            try
            {
                base.OnLayoutChildren(recycler, state);
            }
            catch (System.Exception)
            {
                // Every exception type lands here, not only index errors, and the log text stays
                // the same for all of them.
                Log.Debug("Error", "IndexOutOfBoundsException in RecyclerView happens");
            }

        }
    }
}
