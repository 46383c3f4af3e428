/*
 * A row of SIA_Jobs as read and written by DataManager; NextRunDatetime is nullable, but scheduled
 * processing and failure logging read its Value.
 */
using ZaltaLin.Service.Helper.Enums;
using System;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting.Model
{
    public class ReportJob
    {
        public int Id { get; set; }
        public string TaskName { get; set; }
        public string FileName { get; set; }
        public string OutputPath { get; set; }
        public DateTime? NextRunDatetime { get; set; }
        public string ApiEndpoint { get; set; }
    }
}
