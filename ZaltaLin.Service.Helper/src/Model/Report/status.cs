namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the status table copied by the entity migration.
    /// </summary>
    public class status
    {
    }
}
