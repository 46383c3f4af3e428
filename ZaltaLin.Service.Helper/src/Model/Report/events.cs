namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the events table copied by the entity migration.
    /// </summary>
    public class events
    {
    }
}
