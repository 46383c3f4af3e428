/*
 * Carries one meal plan's schedule date with the customer, delivery zone, price level and discount
 * as integer ids.
 */
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class MealPlanModel
    {
        public int MealPlanID { get; set; }
        public DateTime ScheduleDate { get; set; }
        public int SIC_CustomerID { get; set; }
        public int DeliveryZone { get; set; }
        public int PriceLevel { get; set; }
        public int CustomerDiscount { get; set; }
    }
}
