/*
 * Wraps SQL Server and SQLite access for scheduled report jobs, the store number and a stored user
 * account. SetDatabaseConnectionString fills a shared static connection string, and every SQL
 * Server method reads it when it opens its own connection, so that setter must run first. Each
 * method opens a connection, runs one parameterised statement or query and disposes everything
 * before it returns. GetUserAccount alone takes its SQLite file path as an argument and ignores
 * the shared string.
 */
using ZaltaLin.Service.Helper.Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace CalbeTec.Utilities
{
    public class DataAccessHelper
    {
        /// <summary>
        /// Process-wide and null until SetDatabaseConnectionString runs, so a SQL Server call made
        /// before then cannot open its connection.
        /// </summary>
        public static string GetConnectionString { get; private set; }

        /// <summary>
        /// Joins the parts unescaped: server "srv" and database "db" give "Data Source=srv;Initial
        /// Catalog=db;User ID=...;Password=...", followed by the two fixed options.
        /// </summary>
        public static string SetDatabaseConnectionString(string server, string dbname, string user, string password)
        {
            var conn = "Data Source=" + server + ";Initial Catalog=" + dbname + ";User ID=" + user + ";Password=" + password 
                + ";Persist Security Info=False;MultipleActiveResultSets=True";

            GetConnectionString = conn;

            return conn;
        }

        /// <summary>
        /// Returns the ADO.NET affected-row count, 1 for the single inserted row. A null model
        /// property leaves its parameter without a value, and SQL Server then rejects the command
        /// rather than storing NULL.
        /// </summary>
        public static int InsertScheduledTask(string taskName, ChargeReportModel model)
        {
            var sql = @"INSERT INTO SIA_Jobs(TaskName,FileName,FilePath,OutputFormat,OutputPath,NextRunDatetime,EmailTo,UploadToFtp) VALUES(@TaskName,@FileName,@FilePath,@OutputFormat,@OutputPath,@NextRunDatetime,@EmailTo,@UploadToFtp)";

            using (SqlConnection conn = new SqlConnection(GetConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    // The taskName argument fills TaskName, and the rest of the row comes from the
                    // model.
                    cmd.Parameters.Add(new SqlParameter("@TaskName", taskName));
                    cmd.Parameters.Add(new SqlParameter("@FileName", model.Filename));
                    cmd.Parameters.Add(new SqlParameter("@FilePath", model.Path));
                    cmd.Parameters.Add(new SqlParameter("@OutputFormat", model.Format));
                    cmd.Parameters.Add(new SqlParameter("@OutputPath", model.OutputPath));
                    cmd.Parameters.Add(new SqlParameter("@NextRunDatetime", model.NextRunDate));
                    cmd.Parameters.Add(new SqlParameter("@EmailTo", model.EmailTo));
                    cmd.Parameters.Add(new SqlParameter("@UploadToFtp", model.ForUploadToFtp));
                    
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Rewrites every column of the row whose Id equals model.Id, including TaskName, and
        /// returns 0 when no row has that Id.
        /// </summary>
        public static int UpdateScheduledTask(string taskName, ChargeReportModel model)
        {
            var sql = @"UPDATE SIA_Jobs SET TaskName=@TaskName,FileName=@FileName,FilePath=@FilePath,OutputFormat=@OutputFormat,OutputPath=@OutputPath,NextRunDatetime=@NextRunDatetime,EmailTo=@EmailTo,UploadToFtp=@UploadToFtp " +
                " WHERE Id=@id";

            using (SqlConnection conn = new SqlConnection(GetConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    cmd.Parameters.Add(new SqlParameter("@TaskName", taskName));
                    cmd.Parameters.Add(new SqlParameter("@FileName", model.Filename));
                    cmd.Parameters.Add(new SqlParameter("@FilePath", model.Path));
                    cmd.Parameters.Add(new SqlParameter("@OutputFormat", model.Format));
                    cmd.Parameters.Add(new SqlParameter("@OutputPath", model.OutputPath));
                    cmd.Parameters.Add(new SqlParameter("@NextRunDatetime", model.NextRunDate));
                    cmd.Parameters.Add(new SqlParameter("@EmailTo", model.EmailTo));
                    cmd.Parameters.Add(new SqlParameter("@UploadToFtp", model.ForUploadToFtp));
                    // This parameter is the only one in the WHERE clause, so the row is found by
                    // model.Id and never by name.
                    cmd.Parameters.Add(new SqlParameter("@id", model.Id));

                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes every row sharing the name, not just one: two jobs named "Daily" give a result
        /// of 2, and a name with no rows gives 0.
        /// </summary>
        public static int ResetScheduledTask(string taskName)
        {
            var sql = @"DELETE FROM SIA_Jobs WHERE TaskName = @taskName";

            using (SqlConnection conn = new SqlConnection(GetConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;


                    cmd.Parameters.Add(new SqlParameter("@taskName", taskName));

                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Ends on the first sign of a row, without reading any values, and a filename with no row
        /// returns false.
        /// </summary>
        public static bool JobFilenameExist(string filename)
        {
            var sql = @"SELECT * FROM SIA_Jobs WHERE FileName = @filename";

            using (SqlConnection conn = new SqlConnection(GetConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(new SqlParameter("@filename", filename));

                    using (var dr = cmd.ExecuteReader())
                    {
                        // The return leaves the using blocks, so the reader, command and
                        // connection are all disposed first.
                        if (dr.HasRows)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With no ORDER BY, the query itself does not fix which row comes first.
        /// </summary>
        public static int GetStoreNumber()
        {
            var sql = @"SELECT TOP(1) StoreID FROM Store";

            using (SqlConnection conn = new SqlConnection(GetConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = System.Data.CommandType.Text;

                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            // The unboxing cast needs an int column value, and a NULL StoreID
                            // throws here instead of returning 0.
                            return (int)dr["StoreID"];
                        }
                    }
                }
            }

            // Reached only when Store has no rows, so 0 stands for an empty table.
            return 0;
        }

        /// <summary>
        /// Any failure (missing file, missing table or column, bad value) reaches the caller; an
        /// empty table gives a fresh UserAccounts.
        /// </summary>
        public static UserAccounts GetUserAccount(string sqlliteconn)
        {
            var account = new UserAccounts();

            try
            {
                // The path is wrapped in single quotes inside the SQLite connection string.
                using (SQLiteConnection conn = new SQLiteConnection("Data Source='" + sqlliteconn + "'"))
                {
                    // LIMIT 1 means the loop below runs at most once.
                    string sql = "SELECT * FROM UserAccounts LIMIT 1";

                    conn.Open();

                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Convert.ToInt32 throws on a NULL column value, and the catch
                            // passes that on.
                            account.ID = Convert.ToInt32(reader.GetValue(reader.GetOrdinal("ID")));
                            // A NULL text column becomes an empty string through DBNull's
                            // ToString, not null.
                            account.SiteName = reader.GetValue(reader.GetOrdinal("SiteName")).ToString();
                            account.SitePassword = reader.GetValue(reader.GetOrdinal("SitePassword")).ToString();
                            // Convert.ToInt32 turns the 64-bit integers SQLite returns into int
                            // and throws OverflowException above int.MaxValue.
                            account.StoreNumber = Convert.ToInt32(reader.GetValue(reader.GetOrdinal("StoreNumber")));
                            account.AccessToken = reader.GetValue(reader.GetOrdinal("AccessToken")).ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return account;
        }
    }
}
