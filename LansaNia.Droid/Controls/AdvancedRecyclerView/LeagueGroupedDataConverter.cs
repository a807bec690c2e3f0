/*
 * Turns each LeagueList into an expandable group of its Leagues, keyed by country. A single
 * string-to-counter map hands out ids to both groups and children, so a key seen again gets the
 * same number back.
 */
using System.Collections.Generic;
using MvvmCross.AdvancedRecyclerView.Data;
using LansaNia.Core.Models.Leagues;

namespace LansaNia.Droid.Controls.AdvancedRecyclerView
{
    public class LeagueGroupedDataConverter : MvxExpandableDataConverter
    {
        long index = 0;

        readonly Dictionary<string, long> _indexMap = new Dictionary<string, long>();

        public LeagueGroupedDataConverter()
        {
        }

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            // Any item that is not a LeagueList becomes null, and reading data.Leagues then
            // throws.
            var data = item as LeagueList;

            // Lists that share a CountryName get the same group id. A null CountryName gives the
            // key "MvxGroupedData".
            return new MvxGroupedData
            {
                GroupItems = data.Leagues,
                Key = data,
                UniqueId = GetChildItemUniqueId("MvxGroupedData" + data.CountryName)
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            // Child ids rest on ToString, so children with equal ToString text share an id.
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
