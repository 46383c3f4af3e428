using System.Collections.Generic;
using System.Linq;
using ZaltaLin.Service.Helper.Model.DailyReport;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    /// <summary>
    /// Runs its receivers in list order on one shared request; later steps read the file name and
    /// path set by earlier ones.
    /// </summary>
    public class DailyReportJobHandler : IDailyJobHandler
    {
        private IList<IDailyReportReceiver<DailyReportJobModel>> _receivers;

        public void Handle(DailyReportJobModel request)
        {
            foreach (var receiver in _receivers)
            {
                receiver?.Handle(request);
            }
        }

        public void Initiatialize(params IDailyReportReceiver<DailyReportJobModel>[] receivers)
        {
            _receivers = receivers?.ToList();
        }

        public void SetNext(IDailyReportReceiver<DailyReportJobModel> next)
        {
            if (_receivers == null)
                _receivers = new List<IDailyReportReceiver<DailyReportJobModel>>();

            _receivers.Add(next);
        }
    }
}
