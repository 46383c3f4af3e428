namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the bio_device_model_types table copied by the entity migration.
    /// </summary>
    public class bio_device_model_types
    {
    }
}
