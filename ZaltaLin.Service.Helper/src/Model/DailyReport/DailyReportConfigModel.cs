/*
 * Holds the settings, job row and report data for a daily report run. DailyReportJobModel bundles
 * one DailyReportJob with the general and report-specific configuration. Those three can only be
 * set through its constructor, while the manual-run flag and the attachment path and name stay
 * writable afterwards. DailySyncingReportDTO is one row of integer fields with its timestamps, and
 * SyncDataTable wraps a list of those rows.
 */
using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Model.DailyReport
{
    public class DailyReportConfigModel
    {
        /// <summary>
        /// Ftp is created here, so a new instance never starts with a null Ftp. LocalPathFile
        /// starts as an empty string, and ReportRecipientsEmail starts as null.
        /// </summary>
        public DailyReportConfigModel()
        {
            Ftp = new CustomerImportFtpAccountModel();
        }
        public string LocalPathFile { get; set; } = string.Empty;
        public CustomerImportFtpAccountModel Ftp { get; set; }

        /// <summary>
        /// This defaults to false, unlike the same-named flag on GeneralCustomConfigurationModel,
        /// which defaults to true.
        /// </summary>
        public bool SendEmailNotification { get; set; }
        public string ReportRecipientsEmail { get; set; }
    }



    public class DailyReportJob
    {
        public int Id { get; set; }
        /// <summary>
        /// NextRunDate is a string here, while JobModelBase uses DateTime, so any parsing falls to
        /// the caller.
        /// </summary>
        public string NextRunDate { get; set; }
        public int OnProcess { get; set; }
    }

    public class DailyReportJobModel
    {
        /// <summary>
        /// The private setters fix these three after construction. The constructor stores the given
        /// references as-is, with no null checks.
        /// </summary>
        public DailyReportJob Job { get; private set; }
        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
        public DailyReportConfigModel CustomConfig { get; private set; }

        public DailyReportJobModel(DailyReportJob job,
                                GeneralCustomConfigurationModel generalConfig,
                                DailyReportConfigModel customConfig)
        {
            Job = job;
            GeneralConfig = generalConfig;
            CustomConfig = customConfig;
        }

        /// <summary>
        /// 1 - isClickOn
        /// 0 - isScheduledRun
        /// </summary>
        public bool ManualRun { get; set; }
        /// <summary>
        /// The path and the filename are kept separately, and nothing in this type joins them.
        /// </summary>
        public string EmailAttachmentFilepath { get; set; }
        public string EmailAttachmentFilename { get; set; }

    }
    public class DailySyncingReportDTO
    {
        public DateTime AsOf { get; set; }
        /// <summary>
        /// DateRange is free text, while AsOf and NextRun are real DateTime values.
        /// </summary>
        public string DateRange { get; set; }
        /// <summary>
        /// Each of these counters is a plain int and reads 0 until it is assigned.
        /// </summary>
        public int Sale { get; set; }
        public int SaleItem { get; set; }
        public int SaleDiscount { get; set; }
        public int SaleItemDiscount { get; set; }
        public int SaleMedia { get; set; }
        public int SaleTax { get; set; }
        public int SaleTender { get; set; }
        public int CustomerCharge { get; set; }
        public int Customer { get; set; }
        public int DeliveryZone { get; set; }
        public int Department { get; set; }
        public int DinePointJobCode { get; set; }
        public int DinePointOrderType { get; set; }
        public int DinePointRevenueCenter { get; set; }
        public int DinePointServingPeriod { get; set; }
        public int Discount { get; set; }
        public int Employee { get; set; }
        public int Item { get; set; }
        public int ItemModifier { get; set; }
        public int ItemPrice { get; set; }
        public int Media { get; set; }
        public int Tax { get; set; }
        public DateTime NextRun { get; set; }
    }
    public class SyncDataTable
    {
        /// <summary>
        /// Table has no initializer, so it stays null until a list is assigned.
        /// </summary>
        public List<DailySyncingReportDTO> Table { get; set; }

    }
}
