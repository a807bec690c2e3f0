/*
 * Models a combo of events as it is displayed. A combo has a forecast, a date and a state code,
 * and each entry in it is a match with its own outcome code. The computed properties turn the raw
 * codes, dates and numbers into display text and icon names. The state codes 0 and 1 mean lost and
 * won, and any other value is treated as open, in both the combo and its entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LansaNia.Core.Models.Combos
{
    public class ComboList
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public double Forecast { get; set; }

        public DateTime Date { get; set; }

        public int State { get; set; }

        public bool Featured { get; set; }

        public bool ComboVisible { get; set; }

        public IEnumerable<ComboListItem> Events { get; set; }

        /// <summary>
        /// Counts Events on every read. A null Events makes this, and MatchesText, throw.
        /// </summary>
        public int Matches
        {
            get
            {
                return Events.Count();
            }
        }

        public string MatchesText
        {
            get
            {
                // Uses the singular "MATCH" for both zero and one event.
                return Events.Count() > 1 ? "MATCHES" : "MATCH";
            }
        }

        public string StatusText
        {
            get
            {
                // State 0 is lost and 1 is won; any other value, including codes not known here,
                // shows as open.
                if (State == 0)
                {
                    return "LOST";
                }
                if (State == 1)
                {
                    return "WON";
                }

                return "OPEN";
            }
        }

        public string DateFormatted
        {
            get
            {
                // Converts to local time before formatting, and the uppercased month abbreviation
                // follows the current culture.
                return Date.ToLocalTime().ToString("dd MMM").ToUpper();
            }
        }

        public string PredictionOddsFormatted
        {
            get
            {
                // Rounds to two decimals with group separators from the current culture, so a
                // forecast of 1.5 shows as "1.50".
                return string.Format("{0:N2}", Forecast);
            }
        }

        /// <summary>
        /// Uses the same 0/1/other mapping as StatusText, so the icon and the label always agree.
        /// </summary>
        public string ResultImageName
        {
            get
            {
                if (State == 0)
                {
                    return "outline_remove_24";
                }
                else if (State == 1)
                {
                    return "outline_done_24";
                }

                return "outline_schedule_24";
            }
        }
    }

    /// <summary>
    /// One match inside a combo, with its own tip, forecast and IsCorrect outcome code.
    /// </summary>
    public class ComboListItem
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string CompetitionIcon { get; set; }

        public string HomeTeam { get; set; }

        public string AwayTeam { get; set; }

        public string HomeGoals { get; set; }

        public string AwayGoals { get; set; }

        public string Tip { get; set; }

        public double TipForecast { get; set; }

        public string League { get; set; }

        public int IsCorrect { get; set; }

        public string EndResult { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// IsCorrect 0 picks the remove icon, 1 the done icon, and any other value the schedule
        /// icon.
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
        public string StatusText
        {
            get
            {
                if (IsCorrect == 0)
                {
                    return "LOST";
                }
                if (IsCorrect == 1)
                {
                    return "WON";
                }

                return "OPEN";
            }
        }

        public string DateFormatted
        {
            get
            {
                // Shows the local day, month and 24-hour time, such as "05 MAR, 18:30", in
                // uppercase.
                return Date.ToLocalTime().ToString("dd MMM, HH:mm").ToUpper();
            }
        }
    }

    /// <summary>
    /// The combo category passed to IEventsService.GetCombosAsync.
    /// </summary>
    public enum ComboType
    {
        Sure,
        Risk
    }
}
