/*
 * Uploads the generated report to an FTP or SFTP server, using the host, credentials and host-key
 * settings from the job's custom config. It makes sure a folder named after today's local date in
 * yyyyMMdd form exists. It then uploads the file named by EmailAttachmentFilename from
 * LocalPathFile to DailySyncingReports/<date>. A failure while checking, creating or uploading
 * marks the job as done processing and is logged, not rethrown.
 */
using Exceptionless;
using log4net;
using System;
using System.Data.SqlClient;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model.DailyReport;
using ZaltaLin.Service.Helper.Utilities;
using Microsoft.SqlServer.Management.Smo;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public class FtpFileHandler : IDailyReportReceiver<DailyReportJobModel>
    {
        private readonly  ILog _logger = LogManager.GetLogger("FtpFileHandler");
        public void Handle(DailyReportJobModel request)
        {
            var ftpHelper = new FtpHelper(
                                     request.CustomConfig.Ftp.Host
                                     , request.CustomConfig.Ftp.Port
                                     , request.CustomConfig.Ftp.Username
                                     , request.CustomConfig.Ftp.Password
                                     , request.CustomConfig.Ftp.UseSFTP
                                     , request.CustomConfig.Ftp.SSHHostKey
                                     , request.CustomConfig.Ftp.UseAutoSSHHostKey);

            _logger?.Info("Start to connect ftp /sftp");
            // The folder name comes from the clock at upload time, not from the report window.
            var createFoldername = DateTime.Now.ToString("yyyyMMdd");
            try
            {
                if (!ftpHelper.FtpDirectoryExists(createFoldername))
                {
                    ftpHelper.CreateFtpDirectory(createFoldername);
                }

                // The same file name serves as the remote name and, joined to LocalPathFile with a
                // backslash, as the local source. EmailAttachmentFilepath is not read, so clearing
                // it in the email handler does not affect this upload.
                ftpHelper.UploadFile(request.EmailAttachmentFilename, "DailySyncingReports" + "/" + createFoldername, request.CustomConfig.LocalPathFile + @"\" + request.EmailAttachmentFilename);


            }
            catch (Exception ex)
            {
                DailyReportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                _logger?.Error(ex);
            }

        }
    }
}
