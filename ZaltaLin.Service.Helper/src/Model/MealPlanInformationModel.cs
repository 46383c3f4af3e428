using System;

namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Row of SIC_MealPlanInformation as the meal plan processor reads it.
    /// </summary>
    public class MealPlanInformationModel
    {
        public int MealPlanID { get; set; }
        public int ResetFrequency { get; set; }
        public DateTime ResetStartDate { get; set; }
    }
}
