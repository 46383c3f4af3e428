/*
 * Fetches one import file from an FTP or SFTP server into the request's local processing path and
 * records the outcome on the shared request. When UseFilename is 0 it first picks the newest
 * server file, using the XML lookup if XMLSource is set, and stops if a same-named file already
 * sits in the output folder. It then confirms the file exists on the server, downloads it and, if
 * configured, deletes the server copy. HasFileToProcessFromFtp and ImportFilename are its results,
 * and UpdateJobAsProcessingHandler reads that flag.
 */
using System;
using System.Linq;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class FtpFileHandler : IReceiver<ImportJobModel>
    {
        private readonly log4net.ILog _logger = log4net.LogManager.GetLogger("FtpFileHandler");

        public void Handle(ImportJobModel request)
        {
            var ftpHelper = new FtpHelper(request.CustomConfig.Ftp.Host, request.CustomConfig.Ftp.Port, request.CustomConfig.Ftp.Username, request.CustomConfig.Ftp.Password, request.CustomConfig.Ftp.UseSFTP, request.CustomConfig.Ftp.SSHHostKey, request.CustomConfig.Ftp.UseAutoSSHHostKey);

            // Any other UseFilename value skips the scan and keeps the ImportFilename already on
            // the request.
            if(request.Job.UseFilename == 0)
            {
                _logger?.Info("Recent file scanning is enabled.");
                string latestImportFilename = String.Empty;
                if (request.CustomConfig.XMLSource)
                {
                    latestImportFilename = ftpHelper.GetLatestFileNameXml(request.CustomConfig.Ftp.FtpPath, request.GeneralConfig.SiteInformation.Description);
                }
                else
                {
                    latestImportFilename = ftpHelper.GetLatestFileName(request.CustomConfig.Ftp.FtpPath);
                }
                // A same-named file in the output folder counts as already imported. An empty name
                // makes this the folder path itself, which File.Exists reports as false, so that
                // case falls through to the empty-name branch below.
                if (System.IO.File.Exists(request.CustomConfig.OutputPath + "\\"+latestImportFilename))
                {
                    _logger?.Info("File is already proccess.!");
                    request.HasFileToProcessFromFtp = false;
                    return;
                }
                else if (!string.IsNullOrEmpty(latestImportFilename))
                {
                    request.ImportFilename = latestImportFilename;
                }
                else
                {
                    _logger?.Info($"Recent file scanning is enabled but it could not find the {request.ImportFilename}");
                    request.HasFileToProcessFromFtp = false;
                    return;
                }              
            }

            // A missing file is only logged, and the flag keeps the value it came in with, so the
            // check below decides whether to go on.
            if (ftpHelper.FileExist(request.CustomConfig.Ftp.FtpPath, request.ImportFilename))
                request.HasFileToProcessFromFtp = true;
            else
                _logger?.Info($"No import file been fetched from FTP for {request.ImportFilename}");

            if (!request.HasFileToProcessFromFtp)
                return;
            try
            {
                if (ftpHelper.DownloadFile(request.ImportFilename, request.CustomConfig.Ftp.FtpPath, request.FilePathToProcess))
                {
                    request.HasFileToProcessFromFtp = true;
                    // Deletion runs only after a successful download, so the server copy survives
                    // a failed one. A failed delete is only logged, and the import continues.
                    if (request.Job.DeleteAfterImport == 1)
                    {
                        if (!ftpHelper.DeleteFileInServer(request.ImportFilename, request.CustomConfig.Ftp.FtpPath))
                        {
                            _logger?.Info("File cannot be deleted from FTP.");
                        }
                    }
                }
                else
                {
                    request.HasFileToProcessFromFtp = false;
                    _logger?.Info("File cannot be downloaded from FTP.");
                }

            }
            catch (Exception e)
            {
                // On an exception the job is marked done at once, and the later steps take no FTP file.
                request.HasFileToProcessFromFtp = false;
                ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                _logger?.Error(e);
            }
        }
    }
}
