/*
 * Marks the request's job as currently processing through DailyReportJobDataAccess; nothing else
 * on the request is read or changed.
 */
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Model.DailyReport;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public class UpdateJobAsProcessingHandler : IDailyReportReceiver<DailyReportJobModel>
    {
        public void Handle(DailyReportJobModel request)
        {
            DailyReportJobDataAccess.UpdateTaskAsCurrentlyProcessing(request.Job.Id);
        }
    }
}
