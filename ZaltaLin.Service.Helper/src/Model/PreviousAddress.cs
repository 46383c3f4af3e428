namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// A patient's previous address as PCC returns it.
    /// </summary>
    public class PreviousAddress
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
    }
}
