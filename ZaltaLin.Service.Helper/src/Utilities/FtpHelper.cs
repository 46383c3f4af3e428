/*
 * Wraps file transfer against one remote server whose host, port and credentials are fixed at
 * construction, choosing per call between SFTP through WinSCP sessions and plain FTP through
 * FluentFTP. Every public operation opens its own connection, does one task (upload, download,
 * list, delete, existence check) and closes it, so no connection state is kept between calls.
 * Almost all operations catch exceptions, log them and report failure as false or an empty result
 * instead of throwing. The SFTP host key is the only mutable shared state: when auto-detection is
 * on, each SFTP connection rescans the server fingerprint and stores it in SSHHostKey before
 * connecting. A few members use plain FTP whatever UseSFTP says.
 */
using log4net;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using WinSCP;
using Microsoft.Win32;
using System.IO;
using System.Threading.Tasks;
using FluentFTP;
using System.Net.Http;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

namespace ZaltaLin.Service.Helper.Utilities
{
    public class FtpHelper
    {
        private const string KnownHostsFile = "KnownHosts.xml";
        private readonly ILog _logger = LogManager.GetLogger("FtpHelper");
        public string URL { get; private set; }
        public string Port { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string SpecialCode { get; private set; }
        public bool UseSFTP { get; private set; }
        /// <summary>
        /// Public setter, and overwritten by every fingerprint scan when AutoSSHHostKey is true, so
        /// a value set by the caller does not survive the next SFTP call in that mode.
        /// </summary>
        public string SSHHostKey { get; set; }
        public bool AutoSSHHostKey {  get; set; }
        /// <summary>
        /// Port is kept as a string and parsed again on each call, so a non-numeric port is only
        /// detected when an operation runs.
        /// </summary>
        public FtpHelper(string url, string port, string username, string password, bool useSftp = false, string sshHostKey = "", bool useAutoSSHHostKey = false)
        {
            this.URL = url;
            this.Port = port;
            this.Username = username;
            this.Password = password;
            this.UseSFTP = useSftp;
            this.SSHHostKey = sshHostKey;
            this.AutoSSHHostKey = useAutoSSHHostKey;

            // SFTP needs either a known host key or permission to scan one; with neither,
            // construction fails at once rather than at the first connection.
            if (this.UseSFTP && string.IsNullOrEmpty(this.SSHHostKey) && !this.AutoSSHHostKey)
            {
                throw new ArgumentNullException("Protocol is set to use SFTP, but the SSH Host Key is missing.");
            }
        }
        /// <summary>
        /// Builds its own options instead of using GetSessionOptions, so it can test FTP as well as
        /// SFTP; Convert.ToInt32 sits outside any try, so a non-numeric port throws to the caller
        /// here.
        /// </summary>
        public bool TestConnection(string serverPath)
        {
            var sessionOptions = new SessionOptions
            {
                Protocol = UseSFTP ? Protocol.Sftp : Protocol.Ftp,
                HostName = URL,
                PortNumber = Convert.ToInt32(Port),
                UserName = Username,
                Password = Password
            };
            if (sessionOptions.Protocol == Protocol.Sftp)
            {
                // Scans the server's SHA-256 fingerprint on a throwaway session and caches it in
                // SSHHostKey so later calls see it.
                if (this.AutoSSHHostKey)
                {
                    using (var _session = new Session())
                    {
                        string fingerprint = _session.ScanFingerprint(sessionOptions, "SHA-256");

                        this.SSHHostKey = fingerprint;
                        sessionOptions.SshHostKeyFingerprint = fingerprint;
                    }
                }

                // Runs in both cases: after a scan SSHHostKey already holds the scanned value,
                // otherwise it is the key given to the constructor.
                sessionOptions.SshHostKeyFingerprint = this.SSHHostKey;
            }

            using (Session session = new Session())
            {
                // The counter is checked before it is decremented, so Open is tried up to four
                // times: failures leave retries at 2, 1, 0, and the fourth failure returns false.
                int retries = 3;
                do
                {
                    try
                    {
                        session.Open(sessionOptions);
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error(ex);
                        if (retries == 0)
                            return false;

                        retries--;
                    }
                } while (session.Opened == false);
                return true;
            }
        }

        /// <summary>
        /// Returns true only when the whole transfer finished; every error, including a bad port or
        /// missing local file, is logged and turned into false.
        /// </summary>
        public bool UploadFile(string filename, string uploadToServerPath, string sourcePath)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);
                        TransferOptions transferOptions = new TransferOptions();
                        // Binary mode sends bytes unchanged, with no line-ending conversion.
                        transferOptions.TransferMode = TransferMode.Binary;

                        // The remote target is the directory and name joined with "/", e.g. "in"
                        // and "a.csv" give "in/a.csv"; passing false keeps the local source file
                        // after upload.
                        TransferOperationResult transferResult =
                        session.PutFiles(sourcePath,
                            uploadToServerPath + @"/" + filename, false, transferOptions);

                        //above line displays error if any
                        transferResult.Check();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    // Plain FTP branch; the port must parse here, and a parse failure is caught
                    // below like any other error.
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();

                    // Reads the whole local file into memory before sending, so memory use grows
                    // with file size.
                    byte[] fileBytes = File.ReadAllBytes(sourcePath);
                    // An existing remote file with the same name is replaced.
                    client.UploadBytes(fileBytes, uploadToServerPath + @"/" + filename, FtpRemoteExists.Overwrite);
                    client.Disconnect();
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Contains no await, so all the work runs synchronously on the calling thread and the task
        /// is already complete when returned; otherwise it behaves like UploadFile.
        /// </summary>
        public async Task<bool> UploadFileAsync(string filename, string uploadToServerPath, string sourcePath)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);
                        TransferOptions transferOptions = new TransferOptions();
                        transferOptions.TransferMode = TransferMode.Binary;

                        TransferOperationResult transferResult =
                        session.PutFiles(sourcePath,
                            uploadToServerPath + @"/" + filename, false, transferOptions);

                        //above line displays error if any
                        transferResult.Check();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();

                    byte[] fileBytes = File.ReadAllBytes(sourcePath);

                    client.UploadBytes(fileBytes, uploadToServerPath + @"/" + filename, FtpRemoteExists.Overwrite);
                    client.Disconnect();
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Like DownloadFile, and likewise runs synchronously before the returned task completes.
        /// </summary>
        public async Task<bool> DownloadFileAsync(string fileName, string serverPath, string saveToLocalpath)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);

                        TransferOptions transferOptions = new TransferOptions();
                        transferOptions.TransferMode = TransferMode.Binary;

                        // Copies the single remote file to the local target; false keeps the
                        // remote file on the server.
                        TransferOperationResult transferResult =
                            session.GetFiles(
                                serverPath + @"/" + fileName, saveToLocalpath, false, transferOptions);

                        //above line displays error if any
                        transferResult.Check();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();
                    // FluentFTP takes the local path first and the remote path second, and
                    // replaces a local file that already exists.
                    client.DownloadFile(saveToLocalpath, serverPath + @"/" + fileName, FtpLocalExists.Overwrite);
                    client.Disconnect();
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the transfer finished; every failure is logged and returned as
        /// false.
        /// </summary>
        public bool DownloadFile(string fileName, string serverPath, string saveToLocalpath)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);

                        TransferOptions transferOptions = new TransferOptions();
                        transferOptions.TransferMode = TransferMode.Binary;

                        TransferOperationResult transferResult =
                            session.GetFiles(
                                serverPath + @"/" + fileName, saveToLocalpath, false, transferOptions);

                        //above line displays error if any
                        transferResult.Check();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();
                    client.DownloadFile(saveToLocalpath, serverPath + @"/" + fileName, FtpLocalExists.Overwrite);
                    client.Disconnect();
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }
        /// <summary>
        /// Finds the name of the most recently modified file (directories ignored) in a remote
        /// directory.
        /// </summary>
        public string GetLatestFileName(string serverPath)
        {
            var latestFileName = "";

            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);

                        var directoryInfo = session.ListDirectory(serverPath);

                        // Select the most recent file
                        RemoteFileInfo latest =
                            directoryInfo.Files
                                .Where(file => !file.IsDirectory)
                                .OrderByDescending(file => file.LastWriteTime)
                                .FirstOrDefault();

                        // Thrown only to reach the catch below, so an empty SFTP directory comes
                        // back as an empty string.
                        if (latest == null)
                        {
                            throw new Exception("No file found");
                        }


                        latestFileName = latest.Name;
                    }
                    return latestFileName;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return latestFileName;
            }
            else
            {
                try
                {
                    using (FtpClient client = new FtpClient(URL, Convert.ToInt32(Port)))
                    {
                        client.Credentials = new NetworkCredential(Username, Password);
                        client.Connect();

                        // Unlike the SFTP branch, no match leaves FirstOrDefault's null here, so
                        // callers can get null from the FTP path and an empty string from the SFTP
                        // path.
                        latestFileName = client.GetListing(serverPath)
                                         .Where(a => a.Type == FtpObjectType.File)
                                         .OrderByDescending(a => a.Modified)
                                         .Select(a => a.Name)
                                         .FirstOrDefault();
                        client.Disconnect();
                    }
                    return latestFileName;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return latestFileName;
            }
        }
        /// <summary>
        /// Same as GetLatestFileName, but a file must contain filterFilename (case-sensitive) and
        /// end in ".xml" (any case); e.g. filter "Order" accepts "Order_2.XML" but not
        /// "order_2.xml" or "Order_2.txt".
        /// </summary>
        public string GetLatestFileNameXml(string serverPath, string filterFilename)
        {
            var latestFileName = "";

            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);

                        var directoryInfo = session.ListDirectory(serverPath);

                        // Select the most recent file
                        RemoteFileInfo latest =
                            directoryInfo.Files.Where(file => !file.IsDirectory && file.Name.Contains(filterFilename) &&
                                    file.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                                .OrderByDescending(file => file.LastWriteTime)
                                .FirstOrDefault();

                        if (latest == null)
                        {
                            throw new Exception("No file found");
                        }

                        latestFileName = latest.Name;
                    }
                    return latestFileName;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return latestFileName;
            }
            else
            {
                try
                {
                    using (FtpClient client = new FtpClient(URL, Convert.ToInt32(Port)))
                    {
                        client.Credentials = new NetworkCredential(Username, Password);
                        client.Connect();

                        latestFileName = client.GetListing(serverPath)
                                         .Where(a => a.Type == FtpObjectType.File && a.Name.Contains(filterFilename) && a.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                                         .OrderByDescending(a => a.Modified)
                                         .Select(a => a.Name)
                                         .FirstOrDefault();
                        client.Disconnect();
                    }
                    return latestFileName;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return latestFileName;
            }
        }

        /// <summary>
        /// Returns false for any failure, including a file that is not there, since the error is
        /// only logged.
        /// </summary>
        public bool DeleteFileInServer(string filename, string serverPath)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);
                        session.RemoveFile(serverPath + @"/" + filename);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();
                    client.DeleteFile(serverPath + @"/" + filename);
                    client.Disconnect();
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }

        /// <summary>
        /// False means either the file is absent or the check itself failed; the two cases are only
        /// told apart in the log.
        /// </summary>
        public bool FileExist(string path, string fileName)
        {
            if (UseSFTP)
            {
                try
                {
                    var sessionOptions = GetSessionOptions();
                    using (Session session = new Session())
                    {
                        session.Open(sessionOptions);
                        return session.FileExists(path + @"/" + fileName);
                    }
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
            else
            {
                try
                {
                    FtpClient client = new FtpClient(URL, Convert.ToInt32(Port));
                    client.Credentials = new NetworkCredential(Username, Password);
                    client.Connect();
                    var exists = client.FileExists(path + @"/" + fileName);
                    client.Disconnect();
                    return exists;
                }
                catch (Exception e)
                {
                    _logger?.Error(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Always uses plain FTP, whatever UseSFTP says, and downloads every remote file newer than
        /// a local cut-off; returns 0 on success and 1 on any error, with errors printed to the
        /// console rather than logged.
        /// </summary>
        public int DigitalDisplay(string remotePath, string localPath)
        {
            try
            {
                // Setup session options
                var sessionOptions = new SessionOptions
                {
                    Protocol = Protocol.Ftp,
                    HostName = this.URL,
                    PortNumber = Convert.ToInt32(Port),
                    UserName = Username,
                    Password = Password
                };
                using (Session session = new Session())
                {
                    // Connect
                    session.Open(sessionOptions);

                    // Download
                    RemoteDirectoryInfo directory = session.ListDirectory(remotePath);
                    DateTime last;
                    // When the local folder already holds files, the cut-off is the local path's
                    // last write time, so only remote files changed after it are fetched.
                    if (Directory.GetFiles(localPath + @"\").Count() > 0)
                    {
                        last = System.IO.File.GetLastWriteTime(localPath + @"\");
                    }
                    else
                    {
                        // An empty local folder sets the cut-off five years before now, so nearly
                        // the whole remote directory is fetched.
                        last = DateTime.Now.AddYears(-5);
                    }
                    List<RemoteFileInfo> files =
                    directory.Files.Where(file => !file.IsDirectory && file.LastWriteTime > last).OrderByDescending(file => file.LastWriteTime).ToList();
                    // Having no newer file counts as an error, so this case returns 1, not 0.
                    if (files.Count() <= 0)
                    {
                        throw new Exception("No file found");
                    }
                    foreach (RemoteFileInfo fileInfo in files)
                    {
                        // EscapeFileMask makes WinSCP treat characters such as * or ? in the name
                        // literally instead of as a wildcard mask; the trailing backslash makes
                        // the local path a target directory.
                        TransferOperationResult transferResult = session.GetFiles(RemotePath.EscapeFileMask(fileInfo.FullName), localPath + @"\");
                        transferResult.Check();
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e);
                return 1;
            }
        }

        /// <summary>
        /// Plain FTP connect test that reports the outcome as a message string; the retry loop
        /// matches TestConnection, so Open is tried up to four times before the error message is
        /// returned.
        /// </summary>
        public string FtpConnection()
        {
            // Setup session options
            var sessionOptions = new SessionOptions
            {
                Protocol = Protocol.Ftp,
                HostName = this.URL,
                PortNumber = Convert.ToInt32(Port),
                UserName = Username,
                Password = Password
            };
            using (Session session = new Session())
            {
                int retries = 3;
                // Connect
                do
                {
                    try
                    {
                        session.Open(sessionOptions);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Failed to connect - {0}", e);

                        if (retries == 0)
                        {
                            return "An error occured while connecting to Ftp Account.";
                        }
                        else
                        {
                            retries--;
                        }
                    }

                } while (session.Opened == false);
                return "Ftp account is successfully connected.";
            }
        }

        /// <summary>
        /// Builds SFTP options for every SFTP branch; if the port does not parse it is left unset,
        /// so WinSCP uses its default instead of failing.
        /// </summary>
        private SessionOptions GetSessionOptions()
        {
            var sessionOptions = new SessionOptions
            {
                Protocol = Protocol.Sftp,
                HostName = URL,
                UserName = Username,
                Password = Password,
            };

            int portNumber;
            if (int.TryParse(Port, out portNumber))
            {
                sessionOptions.PortNumber = portNumber;
            }

            // Scans the fingerprint again on every call, so each operation opens an extra
            // connection for the scan before the real one.
            if (this.AutoSSHHostKey)
            {
                string fingerprint = string.Empty;
                using (Session _session = new Session())
                {
                    fingerprint = _session.ScanFingerprint(sessionOptions, "SHA-256");
                    this.SSHHostKey = fingerprint;
                }
            }
            // Without auto-scan this uses the constructor's key; with it, the value just scanned.
            sessionOptions.SshHostKeyFingerprint = this.SSHHostKey;

            return sessionOptions;
        }

        /// <summary>
        /// Uses FtpWebRequest over plain FTP and creates the directory under the fixed
        /// "DailySyncingReports" folder; failures, including a directory that already exists, are
        /// only logged.
        /// </summary>
        public void CreateFtpDirectory(string directoryName)
        {
            try
            {
                // The URI is built by plain concatenation, so directoryName is sent as given under
                // that folder.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(
                    new Uri($"ftp://{URL}:{Port}/DailySyncingReports/" + directoryName));
                request.Method = "MKD";
                request.Credentials = new NetworkCredential(Username, Password);

                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Console.WriteLine(
                        "Directory created successfully, status: " + response.StatusDescription);
                }
            }
            catch (Exception e)
            {
                _logger?.Error(e);
            }
        }

        /// <summary>
        /// Checks a directory under the same fixed "DailySyncingReports" folder by asking for a
        /// name listing.
        /// </summary>
        public bool FtpDirectoryExists(string directoryName)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(
                    new Uri($"ftp://{URL}:{Port}/DailySyncingReports/" + directoryName));
                // A successful NLST reply is taken as proof the directory exists.
                request.Method = "NLST";
                request.Credentials = new NetworkCredential(Username, Password);

                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    // Directory exists
                    return true;
                }
            }
            catch (WebException ex)
            {
                // Only an FTP 550 reply means "does not exist"; any other failure, and a
                // WebException carrying no FTP response, is rethrown to the caller.
                FtpWebResponse response = ex.Response as FtpWebResponse;

                // Check if the error is due to a non-existent directory
                if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    // Directory does not exist
                    return false;
                }
                else
                {
                    // Other error, rethrow the exception
                    throw;
                }
            }
        }

    }
}
