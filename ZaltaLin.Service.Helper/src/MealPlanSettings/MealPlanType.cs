/*
 * Numbers meal plan kinds from 1, so 0 is no member.
 */
namespace ZaltaLin.Service.Helper.MealPlanSettings
{
    public enum MealPlanType
    {
        Declining = 1,
        Inclining = 2,
        Points = 3,
        Others = 4,
    }
}
