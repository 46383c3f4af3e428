/*
 * Passes one shared ImportJobModel through each receiver in list order, so later receivers see the
 * flags and names that earlier ones set. Initiatialize replaces the whole list, SetNext appends
 * one receiver, and null entries are skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class ImportJobHandler : IJobHandler
    {
        private IList<IReceiver<ImportJobModel>> _receivers;

        public void Handle(ImportJobModel request)
        {
            foreach (var receiver in _receivers)
            {
                receiver?.Handle(request);
            }
        }

        public void Initiatialize(params IReceiver<ImportJobModel>[] receivers)
        {
            _receivers = receivers?.ToList();
        }

        public void SetNext(IReceiver<ImportJobModel> next)
        {
            if (_receivers == null)
                _receivers = new List<IReceiver<ImportJobModel>>();

            _receivers.Add(next);
        }
    }
}
