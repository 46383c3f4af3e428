using System.IO;
using log4net;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class FileCleanupHandler : IReceiver<ImportJobModel>
    {
        readonly ILog _logger = LogManager.GetLogger("FileCleanupHandler");

        public void Handle(ImportJobModel request)
        {

            //Customer has requested that files previously be viewed while debugging
            // and deleting after.  Customer would rather not have these files in this state currently
            // as this solution will be used in a production environment. 
            // Changing clean up logic to moving files to the out directory the customer 
            // has requested above.
            // With newest-file scanning and the server file kept, the file keeps its name: the FTP step
            // counts a file of that name in the output folder as already processed.

            if (System.IO.File.Exists(request.FilePathToProcess) && (request.Job.UseFilename == 1 || request.Job.DeleteAfterImport == 1))
            {
                // The archived name replaces ".csv" in the import name with a timestamp and GUID
                // suffix, e.g. "data.csv" becomes "data_yyyyMMddhhmmss_<32 hex digits>.csv".
                // Repeated runs therefore do not collide.
                string newFilename = "_" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + "_" + System.Guid.NewGuid().ToString("N") + ".csv";
                string destFilepath = Path.Combine(request.CustomConfig.OutputPath, request.ImportFilename.Replace(".csv", newFilename));

                // Move failures are logged only; the file stays where it was.
                try
                {
                    System.IO.File.Move(request.FilePathToProcess, destFilepath);
                }
                catch (System.Exception ex)
                {
                    _logger?.Error(ex);
                }
            }
        }
    }
}
