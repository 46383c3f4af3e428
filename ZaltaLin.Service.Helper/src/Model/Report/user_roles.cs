namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the user_roles table copied by the entity migration.
    /// </summary>
    public class user_roles
    {
    }
}
