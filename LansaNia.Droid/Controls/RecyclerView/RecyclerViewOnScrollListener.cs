/*
 * Raises LoadMoreEvent on each scroll toward the end of the list while the layout manager's last
 * visible row is the adapter's final row.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace LansaNia.Droid.Controls.RecyclerView
{
    /// <summary>
    /// Raises LoadMoreEvent when a downward scroll shows the list's last row.
    /// </summary>
    public class RecyclerViewOnScrollListener : AndroidX.RecyclerView.Widget.RecyclerView.OnScrollListener
    {
        private readonly LinearLayoutManager _layoutManager;

        public RecyclerViewOnScrollListener(LinearLayoutManager layoutManager)
        {
            _layoutManager = layoutManager;
        }

        public event EventHandler LoadMoreEvent;

        public override void OnScrolled(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            // Upward and zero scrolls never fire; with 20 rows it fires once row 19 is the last
            // visible one, and again on every further such scroll.
            if (dy > 0 && _layoutManager.FindLastVisibleItemPosition() == _layoutManager.ItemCount - 1)
            {
                LoadMoreEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
