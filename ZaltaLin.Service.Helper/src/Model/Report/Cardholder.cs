namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the Cardholder table copied by the entity migration.
    /// </summary>
    public class Cardholder
    {
    }
}
