namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the action_device table copied by the entity migration.
    /// </summary>
    public class action_device
    {
    }
}
