namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Row of the historical_data_modifications log table.
    /// </summary>
    public class HistoricalDataModificationsModel
    {
    }
}
