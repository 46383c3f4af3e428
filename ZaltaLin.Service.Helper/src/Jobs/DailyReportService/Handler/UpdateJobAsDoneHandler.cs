/*
 * Marks the request's job as done processing through DailyReportJobDataAccess, the same call the
 * other handlers make when a step fails.
 */
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Model.DailyReport;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public class UpdateJobAsDoneHandler : IDailyReportReceiver<DailyReportJobModel>
    {
        public void Handle(DailyReportJobModel request)
        {
            DailyReportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
        }
    }
}
