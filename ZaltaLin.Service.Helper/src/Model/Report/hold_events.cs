namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the hold_events table copied by the entity migration.
    /// </summary>
    public class hold_events
    {
    }
}
