namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the roles table copied by the entity migration.
    /// </summary>
    public class roles
    {
    }
}
