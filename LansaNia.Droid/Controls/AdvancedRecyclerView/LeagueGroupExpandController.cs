/*
 * Sets expand rules for the league list: groups start collapsed, and each of the four checks
 * returns true for every group, whatever its details.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class LeagueGroupExpandController : MvxGroupExpandController
    {
        /// <summary>
        /// false means every group is shown collapsed until it is expanded.
        /// </summary>
        public override bool AreGroupsExpandedByDefault
        {
            get
            {
                return false;
            }
        }

        public LeagueGroupExpandController()
        {
        }

        /// <summary>
        /// None of these overrides reads its argument.
        /// </summary>
        public override bool CanCollapseGroup(MvxGroupDetails groupDetails)
        {
            return true;
        }

        public override bool CanExpandGroup(MvxGroupDetails groupDetails)
        {
            return true;
        }

        public override bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails)
        {
            return true;
        }

        public override bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails)
        {
            return true;
        }
    }
}
