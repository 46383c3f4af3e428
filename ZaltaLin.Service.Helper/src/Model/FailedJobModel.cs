/*
 * Records one failed job run: its job type and ID, when it ran, when the record was created, and
 * the exception text.
 */
using ZaltaLin.Service.Helper.Enums;
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class FailedJobModel
    {
        public int Id { get; set; }
        public JobType JobType { get; set; }
        public int JobId { get; set; }
        public DateTime RunDate { get; set; }
        public DateTime Created { get; set; }
        public string Exception { get; set; }
    }
}
