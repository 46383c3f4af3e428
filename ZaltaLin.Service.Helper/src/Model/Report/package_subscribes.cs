namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the package_subscribes table copied by the entity migration.
    /// </summary>
    public class package_subscribes
    {
    }
}
