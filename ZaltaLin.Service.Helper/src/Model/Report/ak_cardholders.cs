namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the ak_cardholders table copied by the entity migration.
    /// </summary>
    public class ak_cardholders
    {
    }
}
