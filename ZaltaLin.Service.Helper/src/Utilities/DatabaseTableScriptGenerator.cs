/*
 * Produces CREATE scripts for a single SQL Server table through SMO, either writing them to a file
 * or returning them as a string. Both methods use the SQL-authenticated ServerConnection built in
 * the constructor. Each call opens a fresh Server over that connection, looks the table up by name
 * and joins the scripted lines with newlines. A failure is logged when a logger was supplied, and
 * it ends in an empty-string result instead of an exception.
 */
using log4net;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Utilities
{
    public class DatabaseTableScriptGenerator
    {
        ServerConnection _conn;
        private string _serverName, _databaseName, _dbUserName, _dbPassword;
        private ILog _logger = null;
        Server srv;
        Scripter scripter;
        Database db;

        /// <summary>
        /// Stores the server, database and credentials, and builds the one connection object every
        /// later scripting call reuses.
        /// </summary>
        public DatabaseTableScriptGenerator(string serverName, string databaseName, string userName, string password, ILog logger = null)
        {
            _serverName = serverName;
            _databaseName = databaseName;
            _dbUserName = userName;
            _dbPassword = password;
            _logger = logger;
            // The login/password overload of ServerConnection selects SQL Server authentication,
            // not Windows authentication.
            _conn = new ServerConnection(this._serverName, this._dbUserName, this._dbPassword);
        }

        /// <summary>
        /// Returns outputPath after writing the script, or an empty string if the lookup, scripting
        /// or file write throws. A missing database or table makes the indexer return null and the
        /// next member access throw, so that case also ends in the empty-string return.
        /// </summary>
        public string SpecificTableScript(string tableName, string outputPath)
        {
            try
            {
                Server srv = new Server(_conn);
                Database db = srv.Databases[_databaseName];
                StringBuilder sb = new StringBuilder();
                Table table = db.Tables[tableName];
                // System tables are skipped, but the method still goes on to create the file, so
                // it writes an empty file and returns outputPath.
                if (!table.IsSystemObject)
                {
                    // These options script the table with its keys, constraints, indexes,
                    // triggers, permissions, extended properties and dependencies, guarded by IF
                    // NOT EXISTS and schema-qualified. Several flags are set more than once, and
                    // only the last assignment counts, so ToFileOnly ends up false and Script()
                    // returns the text as strings.
                    ScriptingOptions scriptOptions = new ScriptingOptions();
                    scriptOptions.IncludeIfNotExists = true;
                    scriptOptions.NoCommandTerminator = false;
                    scriptOptions.ToFileOnly = true;
                    scriptOptions.AllowSystemObjects = false;
                    scriptOptions.Permissions = true;
                    scriptOptions.DriAllConstraints = true;
                    scriptOptions.SchemaQualify = true;
                    scriptOptions.AnsiFile = true;
                    scriptOptions.SchemaQualifyForeignKeysReferences = true;

                    scriptOptions.Indexes = true;
                    scriptOptions.DriIndexes = true;
                    scriptOptions.DriClustered = true;
                    scriptOptions.DriNonClustered = true;
                    scriptOptions.NonClusteredIndexes = true;
                    scriptOptions.ClusteredIndexes = true;
                    scriptOptions.FullTextIndexes = true;
                    scriptOptions.EnforceScriptingOptions = true;
                    scriptOptions.IncludeHeaders = true;
                    scriptOptions.SchemaQualify = true;
                    scriptOptions.NoCollation = true;
                    scriptOptions.DriAll = true;
                    scriptOptions.DriAllKeys = true;
                    scriptOptions.ToFileOnly = true;
                    scriptOptions.NoExecuteAs = true;
                    scriptOptions.AppendToFile = false;
                    scriptOptions.ToFileOnly = false;
                    scriptOptions.Triggers = true;
                    scriptOptions.IncludeDatabaseContext = false;
                    scriptOptions.AnsiPadding = true;
                    scriptOptions.FullTextStopLists = true;
                    scriptOptions.ScriptBatchTerminator = true;
                    scriptOptions.ExtendedProperties = true;
                    scriptOptions.FullTextCatalogs = true;
                    scriptOptions.XmlIndexes = true;
                    scriptOptions.ClusteredIndexes = true;
                    scriptOptions.Default = true;
                    scriptOptions.DriAll = true;
                    scriptOptions.Indexes = true;
                    scriptOptions.IncludeHeaders = true;
                    scriptOptions.ExtendedProperties = true;
                    scriptOptions.WithDependencies = true;
                    // A newline is added after each returned string so consecutive statements
                    // don't run together in the output.
                    foreach (string line in table.Script(scriptOptions))
                    {
                        sb.Append(line);
                        sb.Append(Environment.NewLine);
                    }
                }
                // File.CreateText replaces any existing file at outputPath, and closing the writer
                // flushes the text to disk.
                StreamWriter file = File.CreateText(outputPath);
                file.Write(sb.ToString());
                file.Close();
                return outputPath;
            }
            catch (Exception ex)
            {
                // Logging is optional; with no logger the exception is dropped and only the empty
                // return signals failure.
                if(_logger != null)
                _logger.Error($"Data Migration Creating Table", ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// All the work runs synchronously on the caller's thread, and the result is wrapped with
        /// Task.FromResult. It uses the same options as SpecificTableScript except that
        /// Permissions, Triggers, WithDependencies and foreign-key schema qualification are off. It
        /// returns the script text instead of writing a file.
        /// </summary>
        public Task<string> SpecificTableScriptAsync(string tableName)
        {
            try
            {
                Server srv = new Server(_conn);
                Database db = srv.Databases[_databaseName];
                StringBuilder sb = new StringBuilder();
                Table table = db.Tables[tableName];
                if (!table.IsSystemObject)
                {
                    ScriptingOptions scriptOptions = new ScriptingOptions();
                    scriptOptions.IncludeIfNotExists = true;
                    scriptOptions.NoCommandTerminator = false;
                    scriptOptions.ToFileOnly = true;
                    scriptOptions.AllowSystemObjects = false;
                    scriptOptions.Permissions = false;
                    scriptOptions.DriAllConstraints = true;
                    scriptOptions.SchemaQualify = true;
                    scriptOptions.AnsiFile = true;
                    scriptOptions.SchemaQualifyForeignKeysReferences = false;

                    scriptOptions.Indexes = true;
                    scriptOptions.DriIndexes = true;
                    scriptOptions.DriClustered = true;
                    scriptOptions.DriNonClustered = true;
                    scriptOptions.NonClusteredIndexes = true;
                    scriptOptions.ClusteredIndexes = true;
                    scriptOptions.FullTextIndexes = true;
                    scriptOptions.EnforceScriptingOptions = true;
                    scriptOptions.IncludeHeaders = true;
                    scriptOptions.SchemaQualify = true;
                    scriptOptions.NoCollation = true;
                    scriptOptions.DriAll = true;
                    scriptOptions.DriAllKeys = true;
                    scriptOptions.ToFileOnly = true;
                    scriptOptions.NoExecuteAs = true;
                    scriptOptions.AppendToFile = false;
                    scriptOptions.ToFileOnly = false;
                    scriptOptions.Triggers = false;
                    scriptOptions.IncludeDatabaseContext = false;
                    scriptOptions.AnsiPadding = true;
                    scriptOptions.FullTextStopLists = true;
                    scriptOptions.ScriptBatchTerminator = true;
                    scriptOptions.ExtendedProperties = true;
                    scriptOptions.FullTextCatalogs = true;
                    scriptOptions.XmlIndexes = true;
                    scriptOptions.ClusteredIndexes = true;
                    scriptOptions.Default = true;
                    scriptOptions.DriAll = true;
                    scriptOptions.Indexes = true;
                    scriptOptions.IncludeHeaders = true;
                    scriptOptions.ExtendedProperties = true;
                    scriptOptions.WithDependencies = false;
                    foreach (string line in table.Script(scriptOptions))
                    {
                        sb.Append(line);
                        sb.Append(Environment.NewLine);
                    }
                }
                // A system table reaches here with sb still empty, so its result is an empty
                // string, the same value the failure path returns.
                return Task.FromResult(sb.ToString());
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.Error($"Data Migration Creating Table", ex);
            }
            return Task.FromResult(string.Empty);
        }
    }
}
