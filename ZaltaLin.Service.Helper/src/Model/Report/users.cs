namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the users table copied by the entity migration.
    /// </summary>
    public class users
    {
    }
}
