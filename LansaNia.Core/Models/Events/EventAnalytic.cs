/*
 * Holds one dated tally of correct, incorrect and total predictions with their percentages. Each
 * value is stored separately, and nothing here keeps them consistent with one another.
 */
using System;

namespace LansaNia.Core.Models.Events
{
    public class EventAnalytic
    {
        public DateTime Date { get; set; }
        public int Correct { get; set; }
        public int Incorrect { get; set; }
        public int Total { get; set; }
        public double CorrectPercentage { get; set; }
        public double IncorrectPercentage { get; set; }
    }
}
