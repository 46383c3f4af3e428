/*
 * Reads the encrypted global config file, decrypts it into a DatabaseModel and builds a SQL Server
 * connection string from it. The string is kept here and handed to CommonDataAccessHelper before
 * that helper's SI connection is initialised. Service.OnStart calls this before scheduling any
 * job.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System.IO;

namespace ZaltaLin.ChargeWinService
{
    public class DataAccessHelper
    {
        public static string LocalConnectionString { get; private set; }

        private static readonly ILog _logger = LogManager.GetLogger("ChargeWinService");

        public static void Init()
        {
            var encryptedData = File.ReadAllText(ZaltaLinDefaultDirectory.ConfigFolder + "\\" + ZaltaLinDefaultDirectory.GlobalConfigFilename);
            // An empty file leaves LocalConnectionString null and skips all CommonDataAccessHelper
            // setup.
            if (string.IsNullOrEmpty(encryptedData))
            {
                return;
            }

            var dbModel = JsonConvert.DeserializeObject<DatabaseModel>(JsonEncryption.Decrypt(encryptedData));
            LocalConnectionString =
                $"Data Source={dbModel.Server};" +
                $"Initial Catalog={dbModel.Database};" +
                $"User ID={dbModel.Username};" +
                $"Password={dbModel.Password};" +
                $"Persist Security Info=False;MultipleActiveResultSets=True";

            CommonDataAccessHelper.DatabaseConnectionString = LocalConnectionString;
            CommonDataAccessHelper.InitDbConnectionForSI();
        }
    }
}
