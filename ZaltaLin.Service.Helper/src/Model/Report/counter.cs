namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the counter table copied by the entity migration.
    /// </summary>
    public class counter
    {
    }
}
