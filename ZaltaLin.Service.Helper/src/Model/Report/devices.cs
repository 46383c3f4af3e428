namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the devices table copied by the entity migration.
    /// </summary>
    public class devices
    {
    }
}
