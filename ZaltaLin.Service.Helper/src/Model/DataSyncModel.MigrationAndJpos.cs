/*
 * Holds the run settings and request values that sit in the same DataSyncModel object as its other
 * properties. The value types start at their defaults until assigned: SyncID at Guid.Empty and
 * SyncPageSize at 0, while a null LastSyncDate means no date is set.
 */
using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Fields used only by the migration history (DataMigrationHelper ExecuteDataMigration and
    /// SyncDataMigration), the worker-service sync (DataSyncUpstreamJobHelper.TriggerUpstreamTask)
    /// and the JPOS request (SaleUpstreamSyncJobHelper.Jpos).
    /// </summary>
    public partial class DataSyncModel
    {
        public DateTime? LastSyncDate { get; set; }
        public int SyncPageSize { get; set; }
        public string JobCode { get; set; }
        public string Name { get; set; }
        public string DeviceID { get; set; }
        public Guid SyncID { get; set; }
        public string SiWorkerServiceAccessKey { get; set; }
        public string SiWorkerServiceSecretKey { get; set; }
        public string SiWorkerServiceEndpoint { get; set; }
        public string WorkerServiceBaseUrl { get; set; }
        public string method_name { get; set; }
        public List<SaleUpstreamSyncPaymentTypeJobModel> payment_amount { get; set; }
        public List<SaleUpstreamSyncLineItemsJobModel> transactionContent { get; set; }
        /// <summary>
        /// scDate, tillNo, cashierID, synAPIID and scType are typed object, so each accepts
        /// strings, numbers or null alike, and readers must check the runtime type before using
        /// them.
        /// </summary>
        public object scDate { get; set; }
        public string cusTaxRegID { get; set; }
        public object tillNo { get; set; }
        public object cashierID { get; set; }
        public string customerName { get; set; }
        public object synAPIID { get; set; }
        public object scType { get; set; }
        /// <summary>
        /// JTaxCodetype is a separate property from JPOSServicesModel.JTaxCodeType; setting one
        /// does not set the other.
        /// </summary>
        public string JTaxCodetype { get; set; }
    }
}
