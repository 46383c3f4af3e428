namespace ZaltaLin.Service.Helper.Model.Report
{
    /// <summary>
    /// Row of the ref_module table copied by the entity migration.
    /// </summary>
    public class ref_module
    {
    }
}
