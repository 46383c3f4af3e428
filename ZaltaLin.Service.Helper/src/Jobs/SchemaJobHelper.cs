/*
 * Runs a schema script from disk for one configured job. SchemaUpdate calls GetDataFromDb, which
 * reads the script file, fills in the terminal and site database names, and executes it through
 * CommonDataAccessHelper.DataSetQuery. The constructor only stores configuration and flags.
 */
using log4net;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public class SchemaJobHelper
    {
        private GeneralCustomConfigurationModel _generalConfig;
        private ILog _logger;
        private bool _manualRun;
        private SchemaCustomConfigModel _manualJob = null;

        public SchemaJobHelper(GeneralCustomConfigurationModel generalConfig, ILog logger, SchemaCustomConfigModel manualJob = null, bool manualRun = false)
        {
            _generalConfig = generalConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
        }

        /// <summary>
        /// The DataSet returned by the script is not kept. Success yields an empty dictionary, and
        /// any exception is logged and yields null, so callers tell the two apart only by null.
        /// </summary>
        public async Task<Dictionary<string, string>> SchemaUpdate(SchemaCustomConfigModel job)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            List<SchemaUpdateJobModel> schemaUpdateJob = new List<SchemaUpdateJobModel>();
            try
            {
                GetDataFromDb(job);
            }
            catch (Exception e)
            {
                info = null;
                _logger?.Error(e);
            }

            return info;
        }

        private DataSet GetDataFromDb(SchemaCustomConfigModel schedule)
        {
            try
            {
                _logger?.Info("Attempt to process script of " + schedule.FileName);
                // Replace is case-sensitive, so the script must spell <<TerminalDBName>> and
                // <<SITELOCALDBNAME>> exactly as written here. A null database name removes the
                // placeholder entirely.
                string query = FileHelper.Read((schedule.QueriesSourcePath))
                                        .Replace("<<TerminalDBName>>", schedule.TerminalDbName)
                                        .Replace("<<SITELOCALDBNAME>>", schedule.SiteDbName);

                return CommonDataAccessHelper.DataSetQuery(query, null);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
