/*
 * Groups league entries under a country name and icon. Each league entry holds only an id and a
 * name.
 */
using System.Collections.Generic;

namespace LansaNia.Core.Models.Leagues
{
    public class LeagueList
    {
        public string CountryName { get; set; }

        public string CountryIcon { get; set; }

        public IEnumerable<LeagueListItem> Leagues { get; set; }
    }

    public class LeagueListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
