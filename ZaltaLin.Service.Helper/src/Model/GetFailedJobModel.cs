/*
 * Describes one failed job entry: its type, job id, run and creation times, and the exception kept
 * as text.
 */
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class GetFailedJobModel
    {
        public int Id { get; set; }
        public string JobType { get; set; }
        public int JobId { get; set; }
        public DateTime RunDate { get; set; }
        public DateTime Created { get; set; }
        public string Exception { get; set; }
    }
}
