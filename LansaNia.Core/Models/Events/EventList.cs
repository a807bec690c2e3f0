/*
 * Models a dated competition group of event rows for list screens. Each row carries its
 * prediction, odds and an IsCorrect code, which decides between showing kickoff time or "FT" and
 * which of three status icons to use.
 */
using System;
using System.Collections.Generic;

namespace LansaNia.Core.Models.Events
{
    public class EventList
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }

        public string FormattedDate
        {
            get
            {
                // The group date is shown in local time as an uppercased day and month
                // abbreviation, such as "05 MAR".
                return Date.ToLocalTime().ToString("dd MMM").ToUpper();
            }
        }

        public string CompetitionTitle { get; set; }

        public string CompetitionName { get; set; }

        public string CompetitionIcon { get; set; }

        public IEnumerable<EventListItem> Events { get; set; }
    }

    public class EventListItem
    {
        public int Id { get; set; }

        public string HomeTeam { get; set; }

        public string AwayTeam { get; set; }

        public string Prediction { get; set; }

        public double? PredictionOdds { get; set; }

        public string PredictionOddsFormatted
        {
            get
            {
                // Null odds format as an empty string, and 1.8 gives "1.80".
                return string.Format("{0:N2}", PredictionOdds);
            }
        }

        public DateTime? Date { get; set; }

        public string DateFormatteed
        {
            get
            {
                // Any code other than -1, including 0 and 1, shows "FT". Only -1 shows the local
                // kickoff time, or an empty string if Date is null.
                if (IsCorrect != -1)
                {
                    return "FT";
                }
                else
                {
                    return Date?.ToLocalTime().ToString("HH:mm").ToUpper() ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// 0 gives the remove icon, 1 the done icon, and any other value, including -1, the
        /// schedule icon.
        /// </summary>
        public string ResultImageName
        {
            get
            {
                if (IsCorrect == 0)
                {
                    return "outline_remove_24";
                }
                else if (IsCorrect == 1)
                {
                    return "outline_done_24";
                }

                return "outline_schedule_24";
            }
        }

        /// <summary>
        /// Outcome code read by both DateFormatteed and ResultImageName.
        /// </summary>
        public int IsCorrect { get; set; }

        public string HomeGoals { get; set; }

        public string AwayGoals { get; set; }
    }
}
