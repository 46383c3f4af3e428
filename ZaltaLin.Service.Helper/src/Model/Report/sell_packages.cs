namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the sell_packages table copied by the entity migration.
    /// </summary>
    public class sell_packages
    {
    }
}
