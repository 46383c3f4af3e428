namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the masters table copied by the entity migration.
    /// </summary>
    public class masters
    {
    }
}
