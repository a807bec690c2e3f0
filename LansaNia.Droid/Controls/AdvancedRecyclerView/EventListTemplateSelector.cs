/*
 * Chooses row layouts for the grouped event list. Every group header uses event_list_group_item. A
 * child whose Id is -1 gets view type 1 and the no-events layout; any other child gets type 2 and
 * event_item.
 */
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using LansaNia.Core.Models.Events;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class EventListTemplateSelector : MvxExpandableTemplateSelector, IMvxHeaderTemplate, IMvxFooterTemplate
    {
        public EventListTemplateSelector() : base(Resource.Layout.event_list_group_item)
        {
        }

        /// <summary>
        /// These are never set here, so they stay 0 unless assigned from outside.
        /// </summary>
        public int HeaderLayoutId { get; set; }
        public int FooterLayoutId { get; set; }

        protected override int GetChildItemLayoutId(int fromViewType)
        {
            if (fromViewType == 1)
                return Resource.Layout.event_list_no_events_item;

            return Resource.Layout.event_item;
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            var item = forItemObject as EventListItem;

            // A child that is not an EventListItem is null here, and reading its Id throws.
            if (item.Id == -1)
                return 1;
            return 2;
        }
    }
}
