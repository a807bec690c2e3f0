/*
 * Sets expand rules for the people list: each check returns true for every group.
 * AreGroupsExpandedByDefault is not overridden, so whether groups start expanded comes from the
 * base controller.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class PeopleGroupExpandController : MvxGroupExpandController
    {
        public PeopleGroupExpandController()
        {
        }

        /// <summary>
        /// None of the four overrides reads its argument.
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
