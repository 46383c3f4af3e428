/*
 * Declares one step that acts on a daily report request of reference type T.
 */
namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public interface IDailyReportReceiver<T> where T : class
    {
        void Handle(T request);
    }

}
