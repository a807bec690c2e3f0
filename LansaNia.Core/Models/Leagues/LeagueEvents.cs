/*
 * Groups a competition's name, icon and date with its list of event rows. FormattedDate shows that
 * date in local time as an uppercased day and month abbreviation.
 */
using System;
using System.Collections.Generic;
using LansaNia.Core.Models.Events;

namespace LansaNia.Core.Models.Leagues
{
    public class LeagueEvents
    {
        public string CompetitionIcon { get; set; }

        public string CompetitionName { get; set; }

        public string FormattedDate
        {
            get
            {
                return Date.ToLocalTime().ToString("dd MMM").ToUpper();
            }
        }

        public DateTime Date { get; set; }

        public List<EventListItem> Events { get; set; }
    }
}
