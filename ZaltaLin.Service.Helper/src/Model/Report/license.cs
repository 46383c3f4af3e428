namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the license table copied by the entity migration.
    /// </summary>
    public class license
    {
    }
}
