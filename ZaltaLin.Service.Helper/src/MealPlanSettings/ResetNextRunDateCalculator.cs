/*
 * Advances a start date by one step of a reset frequency. MealPlanDataProcessor uses the result as
 * the next run written to MealPlanSchedule.
 */
using System;

namespace ZaltaLin.Service.Helper.MealPlanSettings
{
    public class ResetNextRunDateCalculator
    {
        public DateTime CurrentRunDate { get; }

        public ResetFrequency ResetFrequency { get; }

        public ResetNextRunDateCalculator(DateTime currentRunDate, ResetFrequency frequency)
        {
            CurrentRunDate = currentRunDate;
            ResetFrequency = frequency;
        }

        public DateTime ComputeNextRunDate()
        {
            var nextRunDate = CurrentRunDate;
            // Any ResetFrequency value without a case leaves nextRunDate equal to CurrentRunDate.
            switch (ResetFrequency)
            {
                case ResetFrequency.Daily:
                    nextRunDate = CurrentRunDate.AddDays(1);
                    break;
                case ResetFrequency.Monthly:
                    nextRunDate = CurrentRunDate.AddMonths(1);
                    break;
                case ResetFrequency.Quarterly:
                    // AddMonths clamps to the target month's length, so a quarterly date of 30 Nov
                    // becomes 28 or 29 Feb.
                    nextRunDate = CurrentRunDate.AddMonths(3);
                    break;
                case ResetFrequency.Weekly:
                    nextRunDate = CurrentRunDate.AddDays(7);
                    break;
            }
            return nextRunDate;
        }
    }
}
