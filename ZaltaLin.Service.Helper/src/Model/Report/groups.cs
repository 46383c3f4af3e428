namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the groups table copied by the entity migration.
    /// </summary>
    public class groups
    {
    }
}
