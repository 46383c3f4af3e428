// Service 001: ExecutableJob.Execute runs the due executables the Executables screen saved in SIA_Jobs.
using Dapper;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZaltaLin.ExecutableWinService;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Runs the executable service's Quartz job once over two due jobs, one runnable and one whose
    /// file is absent.
    /// </summary>
    public class ExecutableServiceTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;
        public ExecutableServiceTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public async Task ExecuteRunsDueExecutablesAndRecordsMissingOnes()
        {
            var connectionString = AgentDatabase.Prepare(_sql);
            var dir = Path.Combine(_sql.DataFolder, "exe");
            Directory.CreateDirectory(dir);
            var marker = Path.Combine(dir, "ran.txt");
            var exe = Path.Combine(dir, "writer.exe");
            // A shell script under an .exe name; running it writes the marker file, which is the
            // only sign that it ran.
            File.WriteAllText(exe, "#!/bin/sh\necho ran > '" + marker + "'\n");
            // WaitForExit makes sure the file is executable before the job is queued.
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            // Two hours before today's midnight is in the past at any time of day, so both jobs
            // are due; the expected next run is this value plus one day.
            var due = DateTime.Today.AddHours(-2);
            foreach (var file in new[] { exe, Path.Combine(dir, "missing.exe") })
                CommonDataAccessHelper.InsertJob(JobType.Executable, new ExecutableJobModel { Filename = file, Path = "", NextRunDate = due });

            await Task.Run(() => new ExecutableJob().Execute(null)); // on the thread pool, as Quartz runs it

            Assert.True(File.Exists(marker));
            using (var conn = new SqlConnection(connectionString))
            {
                var jobs = conn.Query<(string FileName, DateTime NextRunDatetime, bool? OnProcess)>("SELECT FileName, NextRunDatetime, OnProcess FROM SIA_Jobs").ToList();
                Assert.Equal(2, jobs.Count);
                // Both jobs move on one day and are off process, the missing one included.
                Assert.All(jobs, j => { Assert.Equal(due.AddDays(1), j.NextRunDatetime); Assert.False(j.OnProcess); });
                // FileName holds the full path, so only its last part is compared.
                Assert.Equal("missing.exe", Path.GetFileName(conn.QuerySingle<string>("SELECT j.FileName FROM SIA_FailedJobs f JOIN SIA_Jobs j ON j.Id = f.JobId")));
            }
            Assert.True(CommonDataAccessHelper.HasFailedJobs(JobType.Executable.ToString())); // what the Executables screen's "view failed jobs" asks
        }
    }
}
