// Test fixtures for the stand-ins of stubs/: each starts its exe (copied beside the test assembly by the project
// reference) with mono on a free loopback port and an empty temporary data folder, and stops it again on Dispose.
// SqlServerStandIn stands in for Microsoft SQL Server, PortalStandIn for the maker's portal / SIC web API.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ZaltaLin.Tests
{
    public abstract class StandInFixture : IDisposable
    {
        private readonly Process _process;

        public int Port { get; }
        public string DataFolder { get; }

        protected StandInFixture(string exeName)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInFixture).Assembly.CodeBase).LocalPath), exeName); // CodeBase: not the shadow copy
            _process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " \"" + DataFolder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var log = new System.Text.StringBuilder();
            _process.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            _process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();

            for (var deadline = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(100))
            {
                try { using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, Port); return; } }
                catch (SocketException) when (DateTime.UtcNow < deadline && !_process.HasExited) { }
                catch (SocketException) { Dispose(); lock (log) throw new InvalidOperationException(exeName + " did not start: " + log); }
            }
        }

        public void Dispose()
        {
            try { if (!_process.HasExited) _process.Kill(); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }

    public sealed class SqlServerFixture : StandInFixture
    {
        public SqlServerFixture() : base("SqlServerStandIn.exe") { }

        public string ConnectionString(string db) =>
            "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + db + ";User ID=sa;Password=x;Persist Security Info=False;MultipleActiveResultSets=True";
    }

    /// <summary>Base URL http://127.0.0.1:port/; requests land in DataFolder/requests.jsonl, answers come from
    /// DataFolder/responses/METHOD_path (see stubs/Portal).</summary>
    public sealed class PortalFixture : StandInFixture
    {
        public PortalFixture() : base("PortalStandIn.exe") { }

        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public void Answer(string method, string path, string body, int status = 200)
        {
            var file = Path.Combine(DataFolder, "responses", method + "_" + path.Split('?')[0].Replace('/', '_'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, body);
            if (status != 200) File.WriteAllText(file + ".status", status.ToString());
        }

        public string[] Requests() =>
            File.Exists(Path.Combine(DataFolder, "requests.jsonl")) ? File.ReadAllLines(Path.Combine(DataFolder, "requests.jsonl")) : new string[0];
    }
}
