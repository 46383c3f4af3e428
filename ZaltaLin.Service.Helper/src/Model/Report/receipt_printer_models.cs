namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the receipt_printer_models table copied by the entity migration.
    /// </summary>
    public class receipt_printer_models
    {
    }
}
