namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// JPOS settings of the general configuration.
    /// </summary>
    public class JPOSServicesModel
    {
        public string JTaxCodeType { get; set; }
    }
}
