// Service 004 (Import) through ImportJob.Execute: the due job's CSV, fetched from an FTP server on its configured (not 21)
// port and then deleted there, goes into the SIC database (SiccSetting, as the SIC Connection screen stores it) by its
// .sql, the output CSV is written, the next run date moves; a job whose .sql file is missing (its CSV in the local
// folder) is recorded as failed; CurrentlyProcessing is false after the run, and after a cycle whose job list cannot be
// read. Then manual runs: newest-file scanning, and XML files fetched again under one name, from FTP and the local folder.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;
using ImportJobModel = ZaltaLin.Service.Helper.Jobs.ImportService.Model.ImportJob;

namespace ZaltaLin.Tests
{
    public class ImportServiceTests : ScreenHarness, IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;

        public ImportServiceTests(SqlServerFixture sql)
        {
            _sql = sql;
        }

        /// <summary>A job's .sql as a site would write it: splits the CSV text (one name a line, a header) into Customer rows,
        /// then answers the rows (output CSV) and a row whose third column is the next run date.</summary>
        public const string ImportSql = @"DECLARE @csv nvarchar(max)
SET @csv = '<<CSVFile>>'
;WITH lines(line, rest) AS (
    SELECT CAST('' AS nvarchar(200)), @csv
    UNION ALL
    SELECT SUBSTRING(rest, 1, CHARINDEX(CHAR(10), rest) - 1), SUBSTRING(rest, CHARINDEX(CHAR(10), rest) + 1, LEN(rest)) FROM lines WHERE CHARINDEX(CHAR(10), rest) > 0
)
INSERT INTO Customer(Name) SELECT line FROM lines WHERE line <> '' AND line <> 'Name'
SELECT Name FROM Customer ORDER BY Id
SELECT 'Imported', COUNT(*), DATEADD(day, 1, GETDATE()) FROM Customer";

        [Fact]
        public async Task ImportJobImportsTheFtpFileAndRecordsAJobWithoutItsSql()
        {
            AgentDatabase.Prepare(_sql);
            var sic = _sql.ConnectionString("Sic");
            await CommonDataAccessHelper.ExecuteCommandQueryAsync("CREATE TABLE Customer(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(100) NOT NULL)", sic);
            AgentDatabase.SicSetting(sic);

            var root = Path.Combine(_sql.DataFolder, "import");
            Directory.CreateDirectory(Path.Combine(root, "in"));
            Directory.CreateDirectory(Path.Combine(root, "ftp"));
            Directory.CreateDirectory(Path.Combine(root, "out", "Output"));
            File.WriteAllText(Path.Combine(root, "Customers.sql"), ImportSql);
            using var ftp = new FtpServer(Path.Combine(root, "ftp"));
            File.WriteAllText(Path.Combine(root, "ftp", "Customers.csv"), "Name\nAnn\nBob\n");
            File.WriteAllText(Path.Combine(root, "in", "Orphan.csv"), "Name\nEve\n");
            var due = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
            foreach (var name in new[] { "Customers.sql", "Orphan.sql" })
                await ImportJobDataAccess.AddJobAsync(new ImportJobModel { Filename = name, Path = Path.Combine(root, name), NextRunDate = due, EnableBeforeAfterResult = 1 });

            var general = new GeneralCustomConfigurationModel { ReportRecipientsEmail = "ops@site.example", ReportLogsRecipientsEmail = "ops@site.example" };
            general.SiteInformation.Name = "Site";
            general.DatabaseInfo.Database = "Agent";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.GeneralSiteInfo, JsonConvert.SerializeObject(general));
            var config = new CustomerImportConfigModel
            {
                LocalPathOfImportFile = Path.Combine(root, "in"), OutputPath = Path.Combine(root, "out"), GenerateFileSource = true, SendEmailNotification = true,
                Ftp = new CustomerImportFtpAccountModel { Host = "127.0.0.1", Port = ftp.Port.ToString(), Username = "u", Password = "p", FtpPath = "/" }
            };
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.CustomerImport, JsonConvert.SerializeObject(config));

            await Task.Run(() => new ZaltaLin.ImportWinService.ImportJob().Execute(null)); // on a pool thread, as Quartz runs the job
            Assert.False(File.Exists(Path.Combine(root, "ftp", "Customers.csv"))); // DeleteAfterImport

            Assert.False(ImportJobHelper.CurrentlyProcessing);
            string[] Customers() => CommonDataAccessHelper.DataSetQuery("SELECT Name FROM Customer ORDER BY Id", sic).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
            Assert.Equal(new[] { "Ann", "Bob" }, Customers());
            Assert.Equal(new[] { "Ann", "Bob" }, File.ReadAllLines(Directory.GetFiles(Path.Combine(root, "out", "Output"), "Customers_*.csv").Single()));
            var jobs = (await ImportJobDataAccess.GetJobsAsync()).ToDictionary(j => j.Filename);
            Assert.True(Convert.ToDateTime(jobs["Customers.sql"].NextRunDate) > DateTime.Now);
            Assert.Equal(Convert.ToDateTime(due), Convert.ToDateTime(jobs["Orphan.sql"].NextRunDate));
            var failed = CommonDataAccessHelper.DataSetQuery("SELECT JobType, JobId FROM SIA_FailedJobs", null).Tables[0].Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]);
            Assert.Equal(new[] { "CustomerImport:" + jobs["Orphan.sql"].Id }, failed);

            // A cycle that cannot read its jobs (database down) still leaves the service free for the next cycle.
            var helper = new ImportJobHelper(general, config);
            var agent = CommonDataAccessHelper.SI_DatabaseConnectionString;
            CommonDataAccessHelper.SI_DatabaseConnectionString = "Data Source=127.0.0.1,1;Initial Catalog=Agent;User ID=sa;Password=x;Connect Timeout=2";
            await Assert.ThrowsAnyAsync<Exception>(() => Task.Run(() => helper.TriggerCustomerImportJob()));
            CommonDataAccessHelper.SI_DatabaseConnectionString = agent;
            Assert.False(ImportJobHelper.CurrentlyProcessing);

            // Manual runs, as the Import screen makes them. Newest-file scanning that keeps the server file imports it once.
            Task Run(ImportJobModel job) => Task.Run(() => new ImportJobHelper(general, config).TriggerCustomerImportJob(true, job));
            var scan = jobs["Customers.sql"];
            scan.UseFilename = scan.DeleteAfterImport = 0;
            File.WriteAllText(Path.Combine(root, "ftp", "Cy.csv"), "Name\nCy\n");
            await Run(scan);
            await Run(scan);
            // An XML file of a name fetched before replaces the earlier one, from FTP as from the local folder.
            config.XMLSource = true;
            File.WriteAllText(Path.Combine(root, "Names.sql"), "INSERT INTO Customer(Name) VALUES('<<XMLFile>>')");
            var names = new ImportJobModel { Filename = "Names.sql", Path = Path.Combine(root, "Names.sql"), NextRunDate = due };
            foreach (var (folder, name) in new[] { ("ftp", "Di"), ("ftp", "Edna"), ("in", "Flo") })
            {
                File.WriteAllText(Path.Combine(root, folder, "Names.xml"), $"<n>{name}</n>");
                await Run(names);
            }
            // Scanning takes the newest XML whose name holds the site's description.
            general.SiteInformation.Description = "North";
            File.WriteAllText(Path.Combine(root, "ftp", "North_1.xml"), "<n>Gil</n>");
            File.SetLastWriteTime(Path.Combine(root, "ftp", "North_1.xml"), DateTime.Now.AddHours(-1));
            File.WriteAllText(Path.Combine(root, "ftp", "South_2.xml"), "<n>Hal</n>");
            names.UseFilename = 0;
            await Run(names);
            Assert.Equal(new[] { "Ann", "Bob", "Cy", "<n>Di</n>", "<n>Edna</n>", "<n>Flo</n>", "<n>Gil</n>" }, Customers());
        }
    }
}
