namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the sites table copied by the entity migration.
    /// </summary>
    public class sites
    {
    }
}
