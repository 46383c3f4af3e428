namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the interval_acc_levels table copied by the entity migration.
    /// </summary>
    public class interval_acc_levels
    {
    }
}
