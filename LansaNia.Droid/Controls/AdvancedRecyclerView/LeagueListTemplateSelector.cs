/*
 * Chooses layouts for the league list: groups use league_list_group_item, and every child uses
 * league_list_item.
 */
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class LeagueListTemplateSelector : MvxExpandableTemplateSelector, IMvxHeaderTemplate, IMvxFooterTemplate
    {
        public LeagueListTemplateSelector() : base(Resource.Layout.league_list_group_item)
        {
        }

        public int HeaderLayoutId { get; set; }
        public int FooterLayoutId { get; set; }

        /// <summary>
        /// Both branches return league_list_item, so the view type never changes the child layout.
        /// </summary>
        protected override int GetChildItemLayoutId(int fromViewType)
        {
            if (fromViewType == 1)
                return Resource.Layout.league_list_item;

            return Resource.Layout.league_list_item;
        }

        /// <summary>
        /// Every child reports view type 1, whatever object it is.
        /// </summary>
        protected override int GetChildItemViewType(object forItemObject)
        {
            return 1;
        }
    }
}
