namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the card_types table copied by the entity migration.
    /// </summary>
    public class card_types
    {
    }
}
