namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the trigger_instances table copied by the entity migration.
    /// </summary>
    public class trigger_instances
    {
    }
}
