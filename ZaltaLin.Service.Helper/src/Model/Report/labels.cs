namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the labels table copied by the entity migration.
    /// </summary>
    public class labels
    {
    }
}
