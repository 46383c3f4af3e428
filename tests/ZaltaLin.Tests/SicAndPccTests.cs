// The SIC account menu and the PCC screen through the helpers as the tool calls them: the SICA branch's CheckEmail
// and frmSicAccount's SetupSite (SicAccountGeneration), frmPCC's "Sync All AutoSync" (PCCHelper) over two facilities
// and its "Sync" of one facility, both against the portal stand-in (SIC API and PointClickCare login) and the SQL Server stand-in.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dapper;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.SicAccount;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Drives the SIC account and facility-sync helpers end to end against two class fixtures: a
    /// SQL Server process and an HTTP portal process that replays canned answers and logs each
    /// request. The constructor rewrites the loaded appSettings in memory so that SIConnectUrl and
    /// PCC_LoginLink point at the portal fixture's base URL, and every test relies on that having
    /// run. Each test seeds replies with Answer, calls a helper off the test thread through
    /// Task.Run, and then reads what was sent back from the portal log through PortalRequest,
    /// alongside rows it queries directly. xUnit shares one instance of each fixture across the
    /// class, so requests logged and replies stored by one test are still there in the next.
    /// </summary>
    public class SicAndPccTests : IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>
    {
        /// <summary>
        /// Shared SQL Server process, where ConnectionString takes a database name, so "7" and "8"
        /// below are separate site databases.
        /// </summary>
        private readonly SqlServerFixture _sql;
        /// <summary>
        /// Shared portal process: Answer stores a reply per method and path, and Requests returns
        /// the logged requests as JSON lines.
        /// </summary>
        private readonly PortalFixture _portal;

        /// <summary>
        /// xUnit builds the class afresh for each test, so the settings are re-pointed every time,
        /// and since the fixture's port stays fixed for the class the values come out the same.
        /// </summary>
        public SicAndPccTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
            // The settings the helpers read point at the portal stand-in (Mono keeps the loaded config in configSystem.cfg).
            var loaded = ConfigurationManager.AppSettings; // loads the config first
            // Reads the private static configSystem field of ConfigurationManager; if a runtime
            // lacks that field, GetField returns null and construction fails for every test in the
            // class.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The private cfg field holds the Configuration that AppSettings was loaded from. Its
            // Settings entries are changed in memory only, because nothing here calls Save.
            var settings = ((Configuration)system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system)).AppSettings.Settings;
            // The Settings indexer returns null for a key the config file lacks, so both keys must
            // already exist there.
            settings["SIConnectUrl"].Value = portal.BaseUrl;
            // The login link is the token endpoint that the PCC test answers at POST /pcc/token.
            settings["PCC_LoginLink"].Value = portal.BaseUrl + "pcc/token";
        }

        [Fact]
        public void CheckedEmailLetsTheAccountScreenSetUpTheSite()
        {
            // The last assertion looks for a file in this folder whose text equals the posted
            // SetupSite body; CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory("C:/Temp/SICAccount");
            var sic = new SicAccountGeneration(new GeneralCustomConfigurationModel());
            // Answer keys the reply on the path without its query string, so the request below
            // with ?Email=... still gets this "true".
            _portal.Answer("GET", "/api/v1/account/CheckEmail", "true");
            // The result is the reply text, so casting it to string and deserializing yields the
            // true that is asserted.
            var result = Task.Run(() => sic.GetAsync(_portal.BaseUrl, "/api/v1/account/CheckEmail?Email=owner@site.example")).Result;
            Assert.True(JsonConvert.DeserializeObject<bool>((string)result));

            // The values are arbitrary; what matters is that this exact object, serialized, is
            // what reaches SetupSite.
            var request = new SICAccountModel { SiteRequest = new SiteRequest { StoreNumber = 7, SiteName = "North Wing", Timezone = "EST" }, SiteIdToCopyFrom = 3 };
            // Only the type of the result is checked here; the body that was actually sent is
            // checked through the request log next.
            Assert.IsType<string>(Task.Run(() => sic.CreateAccount(_portal.BaseUrl, request)).Result);
            // Last takes the newest SetupSite request, because the shared log may hold earlier
            // ones; it throws if none was logged.
            var posted = _portal.Requests().Select(JsonConvert.DeserializeObject<PortalRequest>).Last(r => r.path == "/api/v1/account/SetupSite");
            // The body must equal Json.NET's default serialization of the request, so property
            // order and null output must match the default settings.
            Assert.Equal(JsonConvert.SerializeObject(request), posted.body);
            Assert.Contains(Directory.GetFiles("C:/Temp/SICAccount"), f => File.ReadAllText(f) == posted.body);
        }

        [Fact]
        public void AutoSyncImportsPatientsOfEveryFacilityIntoCustomer()
        {
            AgentDatabase.Prepare(_sql);
            // Rows 1 and 2 are AutoSync facilities 11 and 12 of site 7, each with its own secret
            // key. Row 1's code 'WEST ' has a trailing space, while the customers are expected
            // with 'WEST'. Row 3 has AutoSync off, pageNumber 3 and no facility code, and only the
            // manual sync at the end uses it.
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE SIC_PccOrgMasterList(SIC_ID int NOT NULL PRIMARY KEY, SiteId int, facId int, StoreNumber int,
                OrgUUID uniqueidentifier, pageNumber int, pageSize int, Secretkey nvarchar(100), Facility_code nvarchar(20), AutoSync bit, ResetStartDate datetime, MealPlanID int)
                INSERT INTO SIC_PccOrgMasterList VALUES(1, 7, 11, 7, NEWID(), 1, 50, 'c2VjcmV0', 'WEST ', 1, NULL, 0)
                INSERT INTO SIC_PccOrgMasterList VALUES(2, 7, 12, 7, NEWID(), 1, 50, 'b3RoZXI=', 'EAST', 1, NULL, 0)
                INSERT INTO SIC_PccOrgMasterList VALUES(3, 7, 13, 7, NEWID(), 3, 50, 'c2VjcmV0', NULL, 0, NULL, 0)");
            // Site 7's own database holds Customer, built from the Customers schema; customer 812,
            // Ann Lee, is seeded to be matched by the import.
            using (var site = new System.Data.SqlClient.SqlConnection(_sql.ConnectionString("7")))
                site.Execute(Customers + @"INSERT INTO UserLogins VALUES('owner', 7)
                    INSERT INTO Customer(CustomerNumber, FirstName, LastName, SIC_SiteID) VALUES(812, 'Ann', 'Lee', 7)");
            // The access reply for site 7 nests the token JSON as a string inside Result, so it is
            // serialized twice.
            _portal.Answer("GET", "/api/account/v1/access/7", JsonConvert.SerializeObject(new SIConnectResponse { Result = "{\"AccessToken\":\"sic-token\"}" }));
            // One token reply serves every facility, whichever secret key the request sends.
            _portal.Answer("POST", "/pcc/token", "{\"access_token\":\"pcc-token\"}");
            // One page holding two patients of facility 11. Afterwards the table holds only 9001
            // and 9002, so the seeded customer 812 is expected to be updated in place into 9001
            // rather than a third row being added.
            var page = new PCCResult { paging = new Paging(), data = new[] {
                new Data { patientId = 501, ompId = 9001, patientExternalId = "E501", firstName = "Ann", lastName = "Lee", patientStatus = "Current", facId = 11, orgUuid = "org" },
                new Data { patientId = 502, ompId = 9002, patientExternalId = "E502", firstName = "Bo", lastName = "Kim", patientStatus = "New", facId = 11, orgUuid = "org" } } };
            // The page is serialized inside PccResponse. Because Answer keys only on method and
            // path, this one reply serves the requests of both facilities.
            _portal.Answer("POST", "/api/v1/PointClickCare/GetPatients", JsonConvert.SerializeObject(new SIConnectResult { PccResponse = JsonConvert.SerializeObject(page) }));

            // As frmPCC's "Sync All AutoSync" calls it (off this thread: Prepare left the forms' context on it).
            var result = Task.Run(() => new PCCHelper(new GeneralCustomConfigurationModel(), null, false).TriggerPccCall(null)).Result;

            // The keys hold one outcome for the whole run rather than one per facility.
            Assert.Equal(new[] { "Success" }, result.Keys);
            using (var site = new System.Data.SqlClient.SqlConnection(_sql.ConnectionString("7")))
            {
                var rows = site.Query("SELECT CustomerNumber, FirstName, SIC_PatientId, UserData, Address2, AvailableCredit FROM Customer ORDER BY CustomerNumber").ToList();
                // Each row is flattened for comparison; for example, "9001 Ann 501 E501 WEST"
                // takes 9001 from ompId, 501 from patientId, E501 from patientExternalId and WEST
                // from facility 11's code.
                Assert.Equal(new[] { "9001 Ann 501 E501 WEST", "9002 Bo 502 E502 WEST" }, rows.Select(r => $"{r.CustomerNumber} {r.FirstName} {r.SIC_PatientId} {r.UserData} {r.Address2}"));
                // Bo Kim, the customer that did not exist before, is expected to start with
                // AvailableCredit 100000.
                Assert.Equal(100000, (int)rows[1].AvailableCredit);
            }
            var gotPatients = _portal.Requests().Select(JsonConvert.DeserializeObject<PortalRequest>).Where(r => r.path == "/api/v1/PointClickCare/GetPatients").ToList();
            // The facility ids come out in master-list order, 11 then 12; facility 13 is absent
            // because its AutoSync is 0.
            Assert.Equal(new[] { 11, 12 }, gotPatients.Select(r => JsonConvert.DeserializeObject<Pccpayload>(r.body).FacilityId));
            // Every GetPatients body must carry the token that the /pcc/token reply handed out.
            Assert.All(gotPatients, r => Assert.Contains("pcc-token", r.body));
            // Each facility's platform token is asked for with its own secret key.
            Assert.Equal(new[] { "Basic c2VjcmV0", "Basic b3RoZXI=" }, _portal.Requests().Select(JsonConvert.DeserializeObject<PortalRequest>).Where(r => r.path == "/pcc/token").Select(r => r.headers["Authorization"]));

            // A facility that fails after the others makes the whole run a failure (its relay answers no token).
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO SIC_PccOrgMasterList VALUES(4, 8, 14, 8, NEWID(), 1, 50, 'c2VjcmV0', 'NORTH', 1, NULL, 0)");
            // The access path includes the site id, so this reply affects only site 8, and site 7
            // keeps its token reply.
            _portal.Answer("GET", "/api/account/v1/access/8", "Service Unavailable");
            // A new helper is built for the rerun, with the same false third argument as the
            // automatic run above.
            Assert.Equal(new[] { "Failed" }, Task.Run(() => new PCCHelper(new GeneralCustomConfigurationModel(), null, false).TriggerPccCall(null)).Result.Keys);

            // frmPCC's "Sync" of one facility whose page fails (no facility code): the failed page stays stored for the next run.
            var manual = new PCCHelper(new GeneralCustomConfigurationModel(), null, true);
            // Single picks facility 13 by SIC_ID from the master rows and throws unless exactly
            // one matches.
            var facility = Task.Run(() => manual.GetSICPccOrgMaster()).Result.Single(f => f.SIC_ID == 3);
            // This run is expected to report Success, so the page failure shows only in the stored
            // page number.
            Assert.Equal(new[] { "Success" }, Task.Run(() => manual.TriggerPccCall(facility)).Result.Keys);
            // pageNumber was seeded as 3, and it is still expected to read 3 after the failed
            // page.
            Assert.Equal(3, Convert.ToInt32(CommonDataAccessHelper.DataSetQuery("SELECT pageNumber FROM SIC_PccOrgMasterList WHERE SIC_ID = 3", null).Tables[0].Rows[0][0]));
        }

        /// <summary>
        /// Shape of one logged request line; only the fields read here are declared, and Json.NET
        /// skips unknown properties by default.
        /// </summary>
        private class PortalRequest
        {
            public string path;
            public string body;
            /// <summary>
            /// The default Dictionary comparer is case-sensitive, so header names must be looked up
            /// exactly as the log writes them, such as Authorization.
            /// </summary>
            public System.Collections.Generic.Dictionary<string, string> headers;
        }

        /// <summary>
        /// Schema of a site database: UserLogins plus a wide Customer table. Every column except
        /// the identity ID is nullable, so seed rows name only the columns they fill.
        /// </summary>
        private const string Customers = @"CREATE TABLE UserLogins(LoginID nvarchar(50), SiteId int)
            CREATE TABLE Customer(ID int IDENTITY(1,1) PRIMARY KEY, RegionID uniqueidentifier, Badge nvarchar(40), StoreID int, CustomerCard nvarchar(16),
                Company nvarchar(32), BirthDate datetime, Directions nvarchar(600), Extension nvarchar(6), Extension2 nvarchar(6), Extension3 nvarchar(6),
                Extension4 nvarchar(6), Extension5 nvarchar(6), MiddleInitial nchar(1), Phone2 nvarchar(16), Phone3 nvarchar(16), Phone4 nvarchar(16),
                Phone5 nvarchar(16), UserData nvarchar(20), Address1 nvarchar(64), Address2 nvarchar(64), City nvarchar(16), State nvarchar(2), Zip nvarchar(16),
                Email nvarchar(100), Phone nvarchar(16), Comments nvarchar(600), FirstName nvarchar(20), LastName nvarchar(20), SIC_Gender nchar(10),
                SIC_orgId int, SIC_orgUuid nvarchar(50), SIC_facId int, SIC_PatientId int, SIC_PatientStatus nvarchar(50), SIC_Prefix nvarchar(50),
                SIC_admissionDate date, SIC_dischargeDate date, SIC_IsSync bit, SIC_IsInactive bit, SIC_SiteID int, SIC_CreatedBy varchar(50),
                SIC_CreateDate datetime, SIC_LastModifiedDate datetime, SIC_LastModifiedBy varchar(50), CustomerNumber int, YtdYear smallint, YtdTotal int,
                YtxTotal int, MealCount int, PriceLevel tinyint, SIC_OmpId int, SIC_CareType nvarchar(50), DeliveryZone tinyint, AvailableCredit int, CreditLimit int)
            ";
    }
}
