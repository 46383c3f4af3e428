namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the access_levels table copied by the entity migration.
    /// </summary>
    public class access_levels
    {
    }
}
