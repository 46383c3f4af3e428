/*
 * Runs report jobs asynchronously, optionally one manual job, and returns each job mapped to a
 * bool result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Model;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting
{
    public interface IJobProcessor
    {
        Task<Dictionary<ReportJob, bool>> ProcessAsync(ReportJob manualJob = null, bool manualRun = false);
    }
}
