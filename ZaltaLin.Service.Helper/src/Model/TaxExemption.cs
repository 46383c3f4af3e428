namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Tax exemption registered for a customer's tax registration number.
    /// </summary>
    public class TaxExemption
    {
    }
}
