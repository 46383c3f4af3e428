/*
 * Declares a handler chain for daily report jobs: receivers are given through Initiatialize or
 * SetNext, and Handle takes a DailyReportJobModel request.
 */
using ZaltaLin.Service.Helper.Model.DailyReport;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public interface IDailyJobHandler
    {
        void Initiatialize(params IDailyReportReceiver<DailyReportJobModel>[] receivers);
        void Handle(DailyReportJobModel request);
        void SetNext(IDailyReportReceiver<DailyReportJobModel> next);
    }

}
