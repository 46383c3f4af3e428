namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the agents table copied by the entity migration.
    /// </summary>
    public class agents
    {
    }
}
