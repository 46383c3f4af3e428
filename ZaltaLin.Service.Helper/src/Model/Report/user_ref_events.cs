namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the user_ref_events table copied by the entity migration.
    /// </summary>
    public class user_ref_events
    {
    }
}
