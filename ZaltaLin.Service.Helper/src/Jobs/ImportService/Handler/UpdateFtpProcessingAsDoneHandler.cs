/*
 * Clears the request's FTP-file flag, so receivers run after it treat the job as having no file
 * from FTP.
 */
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class UpdateFtpProcessingAsDoneHandler : IReceiver<ImportJobModel>
    {
        public void Handle(ImportJobModel request)
        {
            request.HasFileToProcessFromFtp = false;
        }
    }
}
