/*
 * Marks the request's job as done through ImportJobDataAccess, keyed by the job's Id, whatever
 * flags the request carries.
 */
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class UpdateJobAsDoneHandler : IReceiver<ImportJobModel>
    {
        public void Handle(ImportJobModel request)
        {
            ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
        }
    }
}
