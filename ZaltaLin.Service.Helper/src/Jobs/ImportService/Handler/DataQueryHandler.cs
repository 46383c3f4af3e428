/*
 * Runs an import job's SQL script once a source file has been staged. Handle reads the script
 * template from the job's path and fills its placeholders with the staged file path, the database
 * name, the XML text or the CSV text. It then executes the script through ImportJobDataAccess.
 * From the results it records the attachment file name, an optional before/after CSV report path
 * and the job's next run date on the shared ImportJobModel. It depends on the flags and the
 * HasFileProcessFromLocal path set by the source handlers, and EmailNotificationHandler reads the
 * attachment fields it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using ZaltaLin.Service.Helper.Jobs.ImportService;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System.Data.Common;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class DataQueryHandler : IReceiver<ImportJobModel>
    {
        readonly ILog _logger = LogManager.GetLogger("DataQueryHandler");
        /// <summary>
        /// Nothing happens unless a source handler has flagged a file as ready. Once execution
        /// starts, an exception clears both flags and marks the task done processing, so later
        /// handlers that test the flags skip this run.
        /// </summary>
        public void Handle(ImportJobModel request)
        {
            string sqlQuery = string.Empty;

            if (request.HasFileToProcessFromFtp || request.HasFileToProcessFromLocal)
            {
                // HasFileProcessFromLocal holds the full path of a file picked by a directory
                // scan. When it is set, it takes the place of FilePathToProcess, which is
                // OutputPath combined with ImportFilename.
                if (request.HasFileToProcessFromLocal && !string.IsNullOrEmpty(request.HasFileProcessFromLocal))
                {
                    sqlQuery = FileHelper.Read(request.Job.Path)
                        .Replace("<<filename>>", request.HasFileProcessFromLocal);
                }
                else
                {
                    sqlQuery = FileHelper.Read(request.Job.Path)
                        .Replace("<<filename>>", request.FilePathToProcess);
                }

                // There are three template modes. An XML source gets the database name and the
                // whole XML document inlined. A generated CSV source with a connection string gets
                // the CSV text in place of <<CSVFile>>, and <<dbname>> is left as written.
                // Anything else gets only the database name.
                if (request.CustomConfig.GenerateFileSource && request.CustomConfig.XMLSource)
                {
                    sqlQuery = sqlQuery.Replace("<<dbname>>", request.GeneralConfig.DatabaseInfo.Database);
                    sqlQuery = sqlQuery.Replace("<<XMLFile>>", XmlString(request.FilePathToProcess));
                }
                else if (request.CustomConfig.GenerateFileSource && !string.IsNullOrEmpty(request.GeneralConfig.sicConnectionDb))
                {
                    if (request.HasFileToProcessFromLocal && !string.IsNullOrEmpty(request.HasFileProcessFromLocal))
                    {
                        sqlQuery = sqlQuery.Replace("<<CSVFile>>", ConvertCsvToString(System.IO.File.ReadAllText(request.HasFileProcessFromLocal)));
                    }
                    else
                    {
                        sqlQuery = sqlQuery.Replace("<<CSVFile>>", ConvertCsvToString(System.IO.File.ReadAllText(request.FilePathToProcess)));
                    }
                }
                else
                {
                    sqlQuery = sqlQuery.Replace("<<dbname>>", request.GeneralConfig.DatabaseInfo.Database);
                }

                try
                {
                    _logger?.Info($"start Executing script....");
                    // Executes the filled script against the sicConnectionDb connection; the
                    // returned result sets drive both the before/after report and the next run
                    // date below.
                    var getData = ImportJobDataAccess.DataSetQuery(sqlQuery, request.GeneralConfig.sicConnectionDb);
                    _logger?.Info($"End of Executing script.... {getData.Tables.Count.ToString()}");

                    // For XML sources the attachment name is ImportFilename. Otherwise it is the
                    // job file name with "sql" swapped for "csv", so "daily.sql" becomes
                    // "daily.csv". A scanned local file's own name then overrides both.
                    request.EmailAttachmentFilename = request.CustomConfig.XMLSource == true ? request.ImportFilename : request.Job.Filename.Replace("sql", "csv");

                    if(!string.IsNullOrEmpty(request.HasFileProcessFromLocal))
                    {
                        request.EmailAttachmentFilename = Path.GetFileName(request.HasFileProcessFromLocal);
                    }

                    // A report is written only when the job enables it and the script returned at
                    // least two result sets. The first set supplies the report lines and the
                    // second supplies the next run date.
                    if (request.Job.EnableBeforeAfterResult == 1 && getData.Tables.Count > 1)
                    {
                        request.HasOutputForEmailAttachment = true;
                        var beforeAfterFileReport = string.Empty;
                        // The report name is the job file name without ".sql", then an underscore,
                        // a yyyyMMddhhmmss timestamp and ".csv", so "daily.sql" becomes
                        // "daily_<timestamp>.csv". For a scanned local file, that file's name is
                        // the base instead.
                        beforeAfterFileReport = request.Job.Filename.Replace(".sql", "") + "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".csv";

                        if (!string.IsNullOrEmpty(request.HasFileProcessFromLocal))
                        {
                            beforeAfterFileReport = request.EmailAttachmentFilename.Replace(".csv", "") + "_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".csv";
                        }
                            
                        request.EmailAttachmentFilename = beforeAfterFileReport;

                        // create out folder is not exist
                        string outputFolder = $@"{request.CustomConfig.OutputPath}\Output";

                        // The report goes into an Output subfolder of OutputPath, created on first
                        // use so that opening the StreamWriter does not fail on a fresh output
                        // path.
                        if (!Directory.Exists(outputFolder))
                        {
                            Directory.CreateDirectory(outputFolder);
                        }

                        // the filepath of the output
                        string filePath = Path.Combine(outputFolder, beforeAfterFileReport);

                        // save the path and filename.
                        request.EmailAttachmentFilepath = filePath;

                        // Overwrites any existing file of the same name and writes only the first
                        // column of each row, one line per row. The Tables.Count test repeats the
                        // outer guard, so "No records" is written only when the first result set
                        // is empty.
                        using (StreamWriter writer = new StreamWriter(filePath, false))
                        {
                            if (getData.Tables.Count > 1 && getData.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in getData.Tables[0].Rows)
                                {
                                    if (row != null)
                                    {
                                        writer.WriteLine(row[0].ToString());
                                    }
                                }
                            }
                            else
                            {
                                writer.WriteLine("No records");
                            }
                        }
                    }

                    // The default is the stored NextRunDate plus one day. It is replaced by the
                    // third column of the first row of the first result set when exactly one set
                    // came back, and of the second set otherwise. If that value cannot be read or
                    // converted (no rows, too few columns, bad text), the failure is logged and
                    // the default is kept.
                    var nextRunDate = Convert.ToDateTime(request.Job.NextRunDate).AddDays(1);

                    try
                    {
                        if (getData.Tables.Count == 1)
                        {
                            nextRunDate = Convert.ToDateTime(getData.Tables[0].Rows[0][2].ToString());

                            _logger?.Info($"Parsing next run date {nextRunDate}.");
                        }
                        else
                        {
                            nextRunDate = Convert.ToDateTime(getData.Tables[1].Rows[0][2].ToString());
                            _logger?.Info($"Parsing next run date {nextRunDate}.");
                        }
                    }
                    catch (Exception ce)
                    {
                        _logger?.Info($"Failed to cast the next run date {ce.Message}");
                    }

                    // Manual runs leave the stored schedule untouched.
                    if (!request.ManualRun)
                    {
                        _logger?.Info($"Attempt to set the next run date to {nextRunDate}");

                        ImportJobDataAccess.UpdateTaskNextRunDate(request.Job.Id, nextRunDate);
                        _logger?.Info($"Successfully updated the next run date to {nextRunDate}.");
                    }
                }
                catch (DbException e)
                {
                    _logger?.Error(e);
                    // Both catch blocks do the same cleanup and do not rethrow. They clear the
                    // source flags, so EmailNotificationHandler, which checks them, sends nothing
                    // for this request, and they mark the task done processing.
                    request.HasFileToProcessFromFtp = false;
                    request.HasFileToProcessFromLocal = false;
                    ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                }
                catch (Exception e)
                {
                    request.HasFileToProcessFromFtp = false;
                    request.HasFileToProcessFromLocal = false;
                    _logger?.Error(e);
                    ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                }
            }
        }

        /// <summary>
        /// Loads the XML file and re-serializes the whole document to a string through an
        /// XmlTextWriter. It then strips every single quote, so no apostrophe from the file reaches
        /// the SQL text it is spliced into. A missing or malformed file throws from Load.
        /// </summary>
        private string XmlString(string pathfile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(pathfile);

            string doctostring = String.Empty;
            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter tx = new XmlTextWriter(sw))
                {
                    doc.WriteTo(tx);
                    doctostring = sw.ToString();
                }
            }

            return doctostring.Replace("'", "");
        }

        private string ConvertCsvToStringOld(string csvContent)
        {
            List<string[]> currentRow = new List<string[]>();
            var csvContent2 = csvContent.Replace("\r\n", "\n").Replace("\r", "\n").Replace("'", "''").Trim();
            using (StringReader csvReader = new StringReader(csvContent.Replace("'", "''")))
            {
                string line;
                while ((line = csvReader.ReadLine()) != null)
                {
                    string[] fields = line.Split(new string[] { "\",\"" }, StringSplitOptions.None);

                    for (int i = 0; i < fields.Length; i++)
                    {
                        fields[i] = fields[i].Trim('\"');
                    }

                    currentRow.Add(fields);
                }
            }

            string resultString = "";

            foreach (string[] row in currentRow)
            {
                resultString += string.Join(" | ", row) + "\n";
            }

            return resultString;
        }

        /// <summary>
        /// Converts CRLF and lone CR to LF, doubles each single quote ("it's" becomes "it''s") and
        /// trims the ends. It then re-emits each line with AppendLine, so the result uses
        /// Environment.NewLine and ends with a newline. An empty or all-whitespace file gives an
        /// empty string.
        /// </summary>
        private string ConvertCsvToString(string csvContent)
        {
            csvContent = csvContent.Replace("\r\n", "\n").Replace("\r", "\n").Replace("'", "''").Trim();

            StringBuilder resultString = new StringBuilder();

            using (StringReader csvReader = new StringReader(csvContent))
            {
                string line;
                while ((line = csvReader.ReadLine()) != null)
                {
                    resultString.AppendLine(line);
                }
            }

            return resultString.ToString();
        }
    }







}
