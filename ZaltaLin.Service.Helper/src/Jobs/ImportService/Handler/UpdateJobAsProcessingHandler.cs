/*
 * Marks the job as currently processing only when an FTP or a local file is ready for it.
 * Otherwise this handler leaves the job's stored state unchanged.
 */
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class UpdateJobAsProcessingHandler : IReceiver<ImportJobModel>
    {
        public void Handle(ImportJobModel request)
        {
            if (request.HasFileToProcessFromFtp || request.HasFileToProcessFromLocal)
            {
                ImportJobDataAccess.UpdateTaskAsCurrentlyProcessing(request.Job.Id);
            }
        }
    }
}
