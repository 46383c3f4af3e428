namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the intervals table copied by the entity migration.
    /// </summary>
    public class intervals
    {
    }
}
