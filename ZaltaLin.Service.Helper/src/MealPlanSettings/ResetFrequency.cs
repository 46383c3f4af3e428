/*
 * Numbers reset intervals from 1, so 0 is no member.
 */
namespace ZaltaLin.Service.Helper.MealPlanSettings
{  
    public enum ResetFrequency
    {
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Quarterly = 4
    }
}
