namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the reporting_logs table copied by the entity migration.
    /// </summary>
    public class reporting_logs
    {
    }
}
