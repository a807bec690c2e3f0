/*
 * Turns each LeagueEvents into an expandable group of its Events. Group and child ids are drawn
 * from one shared map that assigns the next counter value to each new string key and returns the
 * stored value for a key it has seen.
 */
using System.Collections.Generic;
using MvvmCross.AdvancedRecyclerView.Data;
using LansaNia.Core.Models.Leagues;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class LeagueEventsGroupedDataConverter : MvxExpandableDataConverter
    {
        long index = 0;

        readonly Dictionary<string, long> _indexMap = new Dictionary<string, long>();

        public LeagueEventsGroupedDataConverter()
        {
        }

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var data = item as LeagueEvents;

            // The group key is "MvxGroupedData" plus the date's text. Two groups whose dates
            // format to the same string get the same id, and the date text depends on the thread
            // culture.
            return new MvxGroupedData
            {
                GroupItems = data.Events,
                Key = data,
                UniqueId = GetChildItemUniqueId("MvxGroupedData" + data.Date.ToString())
            };
        }

        /// <summary>
        /// Keys come from the item's ToString, so children whose ToString text is equal share one
        /// id. A child id can also collide with a group id when its text equals a group key.
        /// </summary>
        protected override long GetChildItemUniqueId(object item)
        {
            var str = item.ToString();

            if (_indexMap.ContainsKey(str))
            {
                return _indexMap[str];
            }

            _indexMap.Add(str, index++);
            return _indexMap[str];
        }
    }
}
