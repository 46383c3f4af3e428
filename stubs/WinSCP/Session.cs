// Stand-in for the WinSCP .NET assembly (WinSCPnet): a Session hands SFTP on to SSH.NET, checking
// the server's host key against SessionOptions.SshHostKeyFingerprint, and FTP on to FluentFTP.
// Called members only.
//
// Host key fingerprints are written "<key type> <bits> <hash>", as ScanFingerprint returns them,
// e.g. "ssh-ed25519 255 6K0s...A4" (SHA-256, base64 without padding). Open also accepts the hash
// alone, "SHA256:<base64>", and MD5 as colon-separated hex; several may be given split by ';'.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using FluentFTP;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace WinSCP
{
    public enum Protocol
    {
        Sftp,
        Ftp
    }

    public enum TransferMode
    {
        Binary
    }

    public sealed class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public int PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SshHostKeyFingerprint { get; set; }
    }

    public sealed class TransferOptions
    {
        // Every transfer is binary: files are copied byte for byte.
        public TransferMode TransferMode { get; set; } = TransferMode.Binary;
    }

    public sealed class TransferOperationResult
    {
        public List<Exception> Failures { get; } = new List<Exception>();
        public bool IsSuccess => Failures.Count == 0;

        /// <summary>Throws the first failure, if any transfer failed.</summary>
        public void Check()
        {
            if (!IsSuccess)
            {
                // Failures may hold exceptions of any type, and Check wraps the first one in a new
                // InvalidOperationException. WinSCP keeps SessionRemoteException failures and
                // throws the first one itself.
                throw new InvalidOperationException(Failures[0].Message, Failures[0]);
            }
        }
    }

    public sealed class RemoteFileInfo
    {
        public string Name { get; internal set; }
        public string FullName { get; internal set; }
        public bool IsDirectory { get; internal set; }
        public DateTime LastWriteTime { get; internal set; }
    }

    public sealed class RemoteDirectoryInfo
    {
        public IEnumerable<RemoteFileInfo> Files { get; internal set; }
    }

    public static class RemotePath
    {
        /// <summary>Escapes the wildcards in the file name part of a path so a transfer takes it literally.</summary>
        public static string EscapeFileMask(string fileMask)
        {
            int slash = fileMask.LastIndexOf('/');
            string name = fileMask.Substring(slash + 1);
            var escaped = new StringBuilder();
            foreach (char c in name)
            {
                escaped.Append(c == '[' || c == '*' || c == '?' ? "[" + c + "]" : c.ToString());
            }
            return fileMask.Substring(0, slash + 1) + escaped;
        }

        internal static bool HasWildcards(string mask) => Regex.IsMatch(Regex.Replace(mask, @"\[[^\]]*\]", ""), @"[*?]");

        internal static Regex MaskToRegex(string mask)
        {
            var pattern = new StringBuilder("^");
            for (int i = 0; i < mask.Length; i++)
            {
                char c = mask[i];
                int close = c == '[' ? mask.IndexOf(']', i + 2) : -1;
                if (c == '*') pattern.Append(".*");
                else if (c == '?') pattern.Append('.');
                else if (close > 0) { pattern.Append('[').Append(Regex.Escape(mask.Substring(i + 1, close - i - 1))).Append(']'); i = close; }
                else pattern.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(pattern.Append('$').ToString());
        }

        internal static string Unescape(string mask) => Regex.Replace(mask, @"\[(.)\]", "$1");
    }

    public sealed class Session : IDisposable
    {
        private SftpClient _sftp;
        private FtpClient _ftp;

        public bool Opened { get; private set; }

        public void Open(SessionOptions sessionOptions)
        {
            if (Opened)
            {
                throw new InvalidOperationException("Session is already opened");
            }
            if (sessionOptions.Protocol == Protocol.Ftp)
            {
                var ftp = new FtpClient(sessionOptions.HostName, sessionOptions.UserName ?? "anonymous", sessionOptions.Password ?? "", sessionOptions.PortNumber > 0 ? sessionOptions.PortNumber : 21);
                try
                {
                    ftp.Connect();
                }
                catch
                {
                    ftp.Dispose();
                    // A failed connection reaches the caller as the FluentFTP or SSH.NET exception
                    // itself, here and in the SFTP branch below, whereas WinSCP's Open reports
                    // connection errors as SessionRemoteException.
                    throw;
                }
                _ftp = ftp;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(sessionOptions.SshHostKeyFingerprint))
                {
                    throw new ArgumentException("SessionOptions.SshHostKeyFingerprint must be set for an SFTP session.");
                }
                var sftp = new SftpClient(Connection(sessionOptions));
                string offered = null;
                sftp.HostKeyReceived += (sender, e) =>
                {
                    offered = Fingerprint(e, "SHA-256");
                    e.CanTrust = HostKeyMatches(e, sessionOptions.SshHostKeyFingerprint);
                };
                try
                {
                    sftp.Connect();
                }
                catch (SshConnectionException ex) when (offered != null && ex.Message.Contains("Key exchange"))
                {
                    sftp.Dispose();
                    // A host key that matches no configured fingerprint raises
                    // InvalidOperationException in this stub; WinSCP raises SessionRemoteException
                    // for the same case.
                    throw new InvalidOperationException($"Host key does not match the configured key fingerprint \"{sessionOptions.SshHostKeyFingerprint}\"; the server offered \"{offered}\".", ex);
                }
                catch
                {
                    sftp.Dispose();
                    throw;
                }
                _sftp = sftp;
            }
            Opened = true;
        }

        /// <summary>Connects to an SSH server only to read its host key; returns its fingerprint.</summary>
        public string ScanFingerprint(SessionOptions sessionOptions, string algorithm)
        {
            if (sessionOptions.Protocol == Protocol.Ftp)
            {
                throw new InvalidOperationException("Only SSH servers have a host key fingerprint.");
            }
            if (algorithm != "SHA-256" && algorithm != "MD5")
            {
                throw new ArgumentException($"Unknown fingerprint algorithm \"{algorithm}\" (SHA-256 or MD5).");
            }
            string fingerprint = null;
            using (var ssh = new SshClient(Connection(sessionOptions)))
            {
                ssh.HostKeyReceived += (sender, e) =>
                {
                    fingerprint = Fingerprint(e, algorithm);
                    e.CanTrust = false;
                };
                try
                {
                    ssh.Connect();
                }
                catch (Exception) when (fingerprint != null)
                {
                }
            }
            return fingerprint ?? throw new InvalidOperationException("The server sent no host key.");
        }

        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove = false, TransferOptions options = null)
        {
            // This stub ignores the options argument, here and in GetFiles, so every transfer runs
            // with the same settings. WinSCP applies the given TransferOptions to the transfer.
            CheckOpened();
            var result = new TransferOperationResult();
            string localDirectory = Path.GetDirectoryName(localPath);
            string localMask = Path.GetFileName(localPath);
            string[] sources = localMask.IndexOfAny(new[] { '*', '?' }) >= 0
                ? Directory.GetFiles(string.IsNullOrEmpty(localDirectory) ? "." : localDirectory, localMask)
                : new[] { localPath };
            bool toDirectory = remotePath.EndsWith("/") || remotePath.EndsWith("/*");
            foreach (var source in sources)
            {
                string target = toDirectory ? remotePath.Substring(0, remotePath.LastIndexOf('/') + 1) + Path.GetFileName(source) : remotePath;
                try
                {
                    if (_sftp != null)
                    {
                        using (var stream = File.OpenRead(source))
                        {
                            _sftp.UploadFile(stream, target, true);
                        }
                    }
                    else if (_ftp.UploadFile(source, target, FtpRemoteExists.Overwrite) == FtpStatus.Failed)
                    {
                        throw new IOException($"Upload of {source} to {target} failed.");
                    }
                    if (remove)
                    {
                        File.Delete(source);
                    }
                }
                catch (Exception e)
                {
                    result.Failures.Add(e);
                }
            }
            return result;
        }

        /// <summary>
        /// Downloads the remote file, or the files matching the mask in its name part. A local path
        /// ending in a slash or backslash, or naming a folder, receives the files under their own names.
        /// </summary>
        public TransferOperationResult GetFiles(string remotePath, string localPath, bool remove = false, TransferOptions options = null)
        {
            CheckOpened();
            var result = new TransferOperationResult();
            int slash = remotePath.LastIndexOf('/');
            string remoteDirectory = slash < 0 ? "." : (slash == 0 ? "/" : remotePath.Substring(0, slash));
            string mask = remotePath.Substring(slash + 1);
            IEnumerable<string> sources;
            if (RemotePath.HasWildcards(mask))
            {
                var regex = RemotePath.MaskToRegex(mask);
                sources = List(remoteDirectory).Where(f => !f.IsDirectory && regex.IsMatch(f.Name)).Select(f => f.FullName).ToList();
            }
            else
            {
                sources = new[] { remotePath.Substring(0, slash + 1) + RemotePath.Unescape(mask) };
            }
            string trimmed = localPath.TrimEnd('\\', '/');
            bool toDirectory = trimmed.Length != localPath.Length || Directory.Exists(localPath);
            foreach (var source in sources)
            {
                string target = toDirectory ? Path.Combine(trimmed, source.Substring(source.LastIndexOf('/') + 1)) : localPath;
                try
                {
                    if (_sftp != null)
                    {
                        using (var stream = File.Create(target))
                        {
                            _sftp.DownloadFile(source, stream);
                        }
                    }
                    else if (_ftp.DownloadFile(target, source, FtpLocalExists.Overwrite) == FtpStatus.Failed)
                    {
                        throw new IOException($"Download of {source} to {target} failed.");
                    }
                    if (remove)
                    {
                        RemoveFile(source);
                    }
                }
                catch (Exception e)
                {
                    if (_sftp != null && File.Exists(target) && new FileInfo(target).Length == 0)
                    {
                        File.Delete(target);
                    }
                    result.Failures.Add(e);
                }
            }
            return result;
        }

        public RemoteDirectoryInfo ListDirectory(string path)
        {
            CheckOpened();
            return new RemoteDirectoryInfo { Files = List(path) };
        }

        public void RemoveFile(string path)
        {
            CheckOpened();
            if (_sftp != null)
            {
                _sftp.DeleteFile(path);
            }
            else
            {
                _ftp.DeleteFile(path);
            }
        }

        public bool FileExists(string path)
        {
            CheckOpened();
            return _sftp != null ? _sftp.Exists(path) : _ftp.FileExists(path) || _ftp.DirectoryExists(path);
        }

        public void Dispose()
        {
            if (_sftp != null)
            {
                if (_sftp.IsConnected) _sftp.Disconnect();
                _sftp.Dispose();
                _sftp = null;
            }
            if (_ftp != null)
            {
                if (_ftp.IsConnected) _ftp.Disconnect();
                _ftp.Dispose();
                _ftp = null;
            }
            Opened = false;
        }

        private List<RemoteFileInfo> List(string path)
        {
            string prefix = path.EndsWith("/") ? path : path + "/";
            if (_sftp != null)
            {
                // The "." and ".." entries are dropped from SFTP listings. WinSCP's ListDirectory
                // keeps the parent directory entry ".." and marks it with IsParentDirectory.
                return _sftp.ListDirectory(path)
                    .Where(f => f.Name != "." && f.Name != "..")
                    .Select(f => new RemoteFileInfo { Name = f.Name, FullName = prefix + f.Name, IsDirectory = f.IsDirectory, LastWriteTime = f.LastWriteTime })
                    .ToList();
            }
            return _ftp.GetListing(path)
                .Select(f => new RemoteFileInfo { Name = f.Name, FullName = prefix + f.Name, IsDirectory = f.Type == FtpObjectType.Directory, LastWriteTime = f.Modified })
                .ToList();
        }

        private void CheckOpened()
        {
            if (!Opened)
            {
                throw new InvalidOperationException("Session is not opened");
            }
        }

        private static ConnectionInfo Connection(SessionOptions options)
        {
            string user = string.IsNullOrEmpty(options.UserName) ? "anonymous" : options.UserName;
            string password = options.Password ?? "";
            var keyboard = new KeyboardInteractiveAuthenticationMethod(user);
            keyboard.AuthenticationPrompt += (sender, e) =>
            {
                foreach (var prompt in e.Prompts)
                {
                    prompt.Response = password;
                }
            };
            return new ConnectionInfo(options.HostName, options.PortNumber > 0 ? options.PortNumber : 22, user,
                new PasswordAuthenticationMethod(user, password), keyboard)
            {
                Timeout = TimeSpan.FromSeconds(15)
            };
        }

        private static string Fingerprint(HostKeyEventArgs key, string algorithm)
        {
            string hash;
            if (algorithm == "MD5")
            {
                hash = string.Join(":", key.FingerPrint.Select(b => b.ToString("x2")));
            }
            else
            {
                using (var sha256 = SHA256.Create())
                {
                    hash = Convert.ToBase64String(sha256.ComputeHash(key.HostKey)).TrimEnd('=');
                }
            }
            // Ed25519 keys are written with 255 bits, as ssh tools show them.
            return $"{key.HostKeyName} {(key.HostKeyName == "ssh-ed25519" ? 255 : key.KeyLength)} {hash}";
        }

        private static bool HostKeyMatches(HostKeyEventArgs key, string expected)
        {
            string sha256 = Fingerprint(key, "SHA-256").Split(' ').Last();
            string md5 = Fingerprint(key, "MD5").Split(' ').Last();
            foreach (var entry in expected.Split(';'))
            {
                string hash = entry.Trim().Split(' ').Last();
                if (hash.StartsWith("SHA256:")) hash = hash.Substring(7);
                if (hash.StartsWith("MD5:")) hash = hash.Substring(4);
                if (hash.TrimEnd('=') == sha256 || string.Equals(hash.Replace('-', ':'), md5, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
