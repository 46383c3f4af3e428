/*
 * Holds the sale EJ sync settings as plain text properties, with no logic of its own.
 */
namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Query files, API account and output file of the sale EJ (JPOS) sync.
    /// </summary>
    public class SaleEJConfigModel
    {
        /// <summary>
        /// Nothing here checks these values: a path need not exist, and a key missing from the
        /// loaded settings leaves its property null, since string auto-properties default to null.
        /// </summary>
        public string SyncUpstreamQuerySourcePath { get; set; }
        public string APIReferenceQuerySourcePath { get; set; }
        public string LineItemsQuerySourcePath { get; set; }
        public string PaymentDetailsQuerySourcePath { get; set; }
        public string TaxExemption_Query_SourcePath { get; set; }
        public string Method_Name { get; set; }
        public string API { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string AuthenticationType { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
    }
}
