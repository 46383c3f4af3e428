using System;

namespace ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO
{
    /// <summary>
    /// A meal plan with its reset schedule (SIC_MealPlanInformation joined to
    /// SIC_MealPlanSchedule); NextRun and EmailTo are null for a plan without a schedule row.
    /// </summary>
    public class MealPlanDto
    {
        public int MealPlanID { get; set; }
        public string MealPlanName { get; set; }
        public int ResetFrequency { get; set; }
        public decimal MealCount { get; set; }
        public decimal Dollar { get; set; }
        public DateTime? NextRun { get; set; }
        public string EmailTo { get; set; }
    }
}
