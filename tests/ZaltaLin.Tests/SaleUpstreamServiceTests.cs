// Service 002 (Sale upstream) through SaleUpstreamSyncJobHelper.TriggerSaleDataSyncing as DataSyncJob calls it: the
// linked-server procedures (absent on the stand-in, one minute apart as written: ~20 minutes, hence Category=Slow),
// then the due job's Update and Insert rows POSTed to the portal stand-in, each batch's requests flagged done (0) by
// its own post, an already synced request left alone; a job whose query fails keeps its requests pending (1), as
// SQL Server's bit holds them.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// xUnit shares one SQL Server fixture and one portal fixture across the tests of the class.
    /// </summary>
    public class SaleUpstreamServiceTests : IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>
    {
        private readonly SqlServerFixture _sql;
        private readonly PortalFixture _portal;

        public SaleUpstreamServiceTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
        }

        [Fact]
        [Trait("Category", "Slow")]
        public async System.Threading.Tasks.Task TriggerSaleDataSyncingPostsDueSalesAndFlagsTheirRequests()
        {
            AgentDatabase.Prepare(_sql);
            // Creates the SynchronizationRequest table from the script stored in
            // DataAccessConfig.SynchronizationRequests.
            CommonDataAccessHelper.ExecuteCommandQuery(DataAccessConfig.SynchronizationRequests);
            // Rows get IDs in insertion order: two pending SALES requests from five minutes ago
            // (sale 1 UPDATE, sale 2 INSERT), one SALES request already done (status 0), and one
            // pending BROKEN request.
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE Sales(SaleID int NOT NULL PRIMARY KEY, Amount decimal(10,2) NOT NULL)
                INSERT INTO Sales(SaleID, Amount) VALUES(1, 12.50)
                INSERT INTO Sales(SaleID, Amount) VALUES(2, 7.25)
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('SALES', NEWID(), 1, 'UPDATE', DATEADD(minute, -5, GETDATE()))
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('SALES', NEWID(), 2, 'INSERT', DATEADD(minute, -5, GETDATE()))
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate, RequestStatus) VALUES('SALES', NEWID(), 2, 'UPDATE', DATEADD(minute, -9, GETDATE()), 0)
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('BROKEN', NEWID(), 1, 'INSERT', DATEADD(minute, -5, GETDATE()))");

            var folder = Path.Combine(_sql.DataFolder, "SaleQueries");
            Directory.CreateDirectory(folder);
            // The query returns only pending (1) SALES requests of the given activity that were
            // made no later than <<RequestedDate>>, so the request already marked 0 is never
            // posted.
            File.WriteAllText(Path.Combine(folder, "Sales.sql"), @"SELECT s.SaleID, s.Amount FROM Sales s
                INNER JOIN SynchronizationRequest r ON r.PrimaryKeyID = s.SaleID
                WHERE r.TableName = 'SALES' AND r.Activity = '<<SyncType>>' AND r.RequestStatus = 1 AND r.RequestedDate <= '<<RequestedDate>>'");
            File.WriteAllText(Path.Combine(folder, "Broken.sql"), "SELECT * FROM NoSuchTable");
            foreach (var name in new[] { "Sales.sql", "Broken.sql" })
                CommonDataAccessHelper.InsertJob(JobType.SaleUpstream, new DataSyncModel { Filename = name, Path = Path.Combine(folder, name), NextRunDate = DateTime.Now.AddMinutes(-1) });

            // The site ID and database name set on the General configuration are stored before the
            // helper reads its configurations.
            var general = new GeneralCustomConfigurationModel();
            general.SiteInformation.SiteId = "7";
            general.DatabaseInfo.Database = "Agent";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(general));
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.SaleUpstream, JsonConvert.SerializeObject(new SaleUpstreamSyncConfigModel { BaseUri = _portal.BaseUrl, ApiKey = "sale-key" }));

            // As DataSyncJob.Execute builds the helper; on a pool thread, as Quartz runs the job.
            var helper = new SaleUpstreamSyncJobHelper(CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralPOSVendor),
                CommonDataAccessHelper.GetConfig<SaleUpstreamSyncConfigModel>(CustomConfigurationType.SaleUpstreamSyncJob), null, false, null, false);
            // Task.Run starts the trigger on a pool thread, and awaiting it ensures every post and
            // status update has finished before the checks.
            await System.Threading.Tasks.Task.Run(() => helper.TriggerSaleDataSyncing());

            // The portal returns each recorded request as JSON with method, path, headers and
            // body; only the POSTs are checked.
            var posts = _portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r)).Where(r => (string)r.method == "POST").ToList();
            Assert.All(posts, post => Assert.Equal("/upstream", (string)post.path));
            Assert.All(posts, post => Assert.Equal("sale-key", (string)post.headers["X-Api-Key"]));
            var payloads = posts.Select(post => JsonConvert.DeserializeObject<dynamic>((string)post.body))
                .Select(p => (string)p.Operation + ":" + string.Join(",", ((Newtonsoft.Json.Linq.JArray)p.Data).Select(d => (int)d["SaleID"])));
            // The posts must be, in order, the Update batch with sale 1 and then the Insert batch
            // with sale 2, and nothing else.
            Assert.Equal(new[] { "Update:1", "Insert:2" }, payloads);

            // The bit column is cast to int, and rows are ordered by ID so they match insertion
            // order.
            var flags = CommonDataAccessHelper.DataSetQuery("SELECT TableName, CAST(RequestStatus AS int) FROM SynchronizationRequest ORDER BY ID", null).Tables[0].Rows
                .Cast<System.Data.DataRow>().Select(r => r[0] + "=" + Convert.ToInt32(r[1])).ToArray();
            // Both posted SALES requests are flagged 0, the request already at 0 stays 0, and the
            // failed BROKEN job's request remains pending at 1.
            Assert.Equal(new[] { "SALES=0", "SALES=0", "SALES=0", "BROKEN=1" }, flags);
        }
    }
}
