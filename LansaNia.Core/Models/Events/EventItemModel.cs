/*
 * Models one event's full detail: teams, competition, predictions with odds and probabilities,
 * results, table standing, form and head-to-head counts. Raw values arrive through plain
 * properties, and computed getters turn them into display text. An IsCorrect value of -1 switches
 * the result display from score to kickoff time and date. Performance strings are split into one
 * entry per character so they can be bound and coloured one by one, and the match and goal totals
 * are summed from their parts on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LansaNia.Core.Models.Events
{
    public class EventItemModel
    {
        public int Id { get; set; }

        public string CompetitionTitle { get; set; }

        public string CompetitionName { get; set; }

        public string CompetitionIcon { get; set; }

        public string HomeTeam { get; set; }

        public string AwayTeam { get; set; }

        public string Description { get; set; }

        public string Prediction { get; set; }

        public double? PredictionOdds { get; set; }
        public double? PredictionProbability { get; set; }
        public double? HomeProbability { get; set; }
        public double? DrawProbability { get; set; }
        public double? AwayProbability { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>
        /// Outcome code. -1 makes EndResultFormatted and EndResultFormattedSub show the kickoff
        /// time and date instead of the score.
        /// </summary>
        public int IsCorrect { get; set; }

        public string EndResult { get; set; }

        public string EndResultFormatted
        {
            get
            {
                // When IsCorrect is -1, shows the local kickoff time, such as "18:30", or an empty
                // string if Date is null. Any other value joins the goals, so "2" and "1" give
                // "2:1".
                return IsCorrect == -1 ? Date?.ToLocalTime().ToString("HH:mm").ToUpper() ?? string.Empty : HomeGoals + ":" + AwayGoals;
            }
        }

        public string EndResultFormattedSub
        {
            get
            {
                // Pairs with EndResultFormatted: the local date in "dd, MMM yyyy" form for a code
                // of -1, otherwise the fixed label "Full Time".
                return IsCorrect == -1 ? Date?.ToLocalTime().ToString("dd, MMM yyyy").ToUpper() ?? string.Empty : "Full Time";
            }
        }

        public string HomePredictionProbabilityFormatted
        {
            get
            {
                // Formats to two decimals with a percent sign, so 45.5 gives "45.50%". A null
                // probability formats as just "%".
                return string.Format("{0:N2}%", HomeProbability);
            }
        }


        public string DrawPredictionProbabilityFormatted
        {
            get
            {
                return string.Format("{0:N2}%", DrawProbability);
            }
        }


        public string AwayPredictionProbabilityFormatted
        {
            get
            {
                return string.Format("{0:N2}%", AwayProbability);
            }
        }

        public string HomeGoals { get; set; }

        public string AwayGoals { get; set; }

        public string PredictionDoubleChance { get; set; }

        public double? PredictionProbabilityDoubleChance { get; set; }

        public int IsCorrectDoubleChance { get; set; }

        public double? HomeOdds { get; set; }

        public double? DrawOdds { get; set; }

        public double? AwayOdds { get; set; }

        public double? PredictionDoubleChanceOdds { get; set; }

        public string AverageGoals { get; set; }

        /// <summary>
        /// These figures are kept as strings, so their format comes straight from the data source.
        /// </summary>
        public string BTTSPecentage { get; set; }

        public string OverOneAndHalfPecentage { get; set; }

        public string OverTwoAndHalfPecentage { get; set; }

        public string OverThreeAndHalfPecentage { get; set; }

        public string HomeTableRanking { get; set; }
        public string AwayTableRanking { get; set; }
        public int HomeTablePoints { get; set; }
        public int AwayTablePoints { get; set; }

        public double HomeForm { get; set; }
        public double AwayForm { get; set; }

        public string HomeFormFormatted
        {
            get
            {
                // Form is formatted like the probabilities, so 62 gives "62.00%".
                return string.Format("{0:N2}%", HomeForm);
            }
        }

        public string AwayFormFormatted
        {
            get
            {
                return string.Format("{0:N2}%", AwayForm);
            }
        }

        public string HomePerformance { get; set; }
        public string AwayPerformance { get; set; }

        /// <summary>
        /// Each character of HomePerformance becomes one string entry, so "WWL" gives three
        /// entries. A new list is built on every read.
        /// </summary>
        public List<string> HomePerformanceList
        {
            get
            {
                if (string.IsNullOrEmpty(HomePerformance))
                {
                    return new List<string>();
                }

                return new List<string>(HomePerformance.Select(c => c.ToString()));
            }
        }

        public List<string> AwayPerformanceList
        {
            get
            {
                if (string.IsNullOrEmpty(AwayPerformance))
                {
                    return new List<string>();
                }

                return new List<string>(AwayPerformance.Select(c => c.ToString()));
            }
        }

        public List<string> Comments { get; set; }

        public string LastMatchesText
        {
            get
            {
                // Returns empty only when both performance strings are empty.
                if (string.IsNullOrEmpty(HomePerformance) && string.IsNullOrEmpty(AwayPerformance))
                {
                    return string.Empty;
                }

                // The count comes from the home list only, so a home string of "WWLWD" gives "Last
                // 5 Matches" and an empty home string with a filled away string gives "Last 0
                // Matches".
                return $"Last {HomePerformanceList.Count} Matches";
            }
        }

        public int HomeWinMatches { get; set; }

        public int HomeDrawMatches { get; set; }

        public int HomeLostMatches { get; set; }

        /// <summary>
        /// Played matches are the sum of wins, draws and losses, recomputed on every read.
        /// </summary>
        public int HomeMatchesPlayed
        {
            get
            {
                return HomeWinMatches + HomeDrawMatches + HomeLostMatches;
            }
        }


        public int HomeGoalsScoredMatches { get; set; }

        public int HomeGoalsConcededMatches { get; set; }

        /// <summary>
        /// Scored minus conceded, so 30 and 12 give 18. The result can be negative.
        /// </summary>
        public int HomeGoalsDifference
        {
            get
            {
                return HomeGoalsScoredMatches - HomeGoalsConcededMatches;
            }
        }


        public int AwayWinMatches { get; set; }

        public int AwayDrawMatches { get; set; }

        public int AwayLostMatches { get; set; }

        public int AwayMatchesPlayed
        {
            get
            {
                return AwayWinMatches + AwayDrawMatches + AwayLostMatches;
            }
        }


        public int AwayGoalsScoredMatches { get; set; }

        public int AwayGoalsConcededMatches { get; set; }


        /// <summary>
        /// Calculated the same way as HomeGoalsDifference, for the away side.
        /// </summary>
        public int AwayGoalsDifference
        {
            get
            {
                return AwayGoalsScoredMatches - AwayGoalsConcededMatches;
            }
        }
    }
}
