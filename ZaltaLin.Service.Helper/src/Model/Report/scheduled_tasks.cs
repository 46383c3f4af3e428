namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the scheduled_tasks table copied by the entity migration.
    /// </summary>
    public class scheduled_tasks
    {
    }
}
