namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// FTP or SFTP account: the values FtpHelper is built from, and the remote folder.
    /// </summary>
    public class FtpAccountModel
    {
        public string Host { get; set; }
        public string Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FtpPath { get; set; }
        public bool UseSFTP { get; set; }
        public string SSHHostKey { get; set; }
        public bool UseAutoSSHHostKey { get; set; }
    }
}
