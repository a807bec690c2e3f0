/*
 * Turns each EventList into an expandable group whose children are its Events, and gives groups
 * and children stable long ids. Both kinds of id come from one string-to-number map shared by the
 * converter, so ids stay the same across repeated conversions of the same data.
 */
using System.Collections.Generic;
using MvvmCross.AdvancedRecyclerView.Data;
using LansaNia.Core.Models.Events;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class EventGroupedDataConverter : MvxExpandableDataConverter
    {
        /// <summary>
        /// The next unused id. It starts at 0 and grows by one for each new key.
        /// </summary>
        long index = 0;

        readonly Dictionary<string, long> _indexMap = new Dictionary<string, long>();

        public EventGroupedDataConverter()
        {
        }

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            // Any item that is not an EventList becomes null here, and reading data.Events then
            // throws NullReferenceException.
            var data = item as EventList;

            return new MvxGroupedData
            {
                GroupItems = data.Events,
                Key = data,
                UniqueId = GetUniqueId("MvxGroupedData" + data.Id.ToString())
            };
        }

        /// <summary>
        /// Group keys carry the "MvxGroupedData" prefix, so a group with Id 5 ("MvxGroupedData5")
        /// and a child event with Id 5 ("5") get different numbers. For example, keys
        /// "MvxGroupedData5", "12" and "13" seen in that order map to 0, 1 and 2.
        /// </summary>
        long GetUniqueId(object item)
        {
            var str = item.ToString();

            if (_indexMap.ContainsKey(str))
            {
                return _indexMap[str];
            }

            // Post-increment stores the current value and then advances the counter, so the first
            // key gets 0.
            _indexMap.Add(str, index++);
            return _indexMap[str];
        }

        protected override long GetChildItemUniqueId(object item)
        {
            // Child ids are keyed by the event's Id text alone; two events with the same Id share
            // one number.
            var str = (item as EventListItem).Id.ToString();

            if (_indexMap.ContainsKey(str))
            {
                return _indexMap[str];
            }

            _indexMap.Add(str, index++);
            return _indexMap[str];
        }
    }
}
