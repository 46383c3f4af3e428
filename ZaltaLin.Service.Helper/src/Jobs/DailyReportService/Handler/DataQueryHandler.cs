/*
 * Builds the daily syncing comparison workbook. It counts local rows for yesterday's window, asks
 * a remote portal for the same counts for this site, and writes the matching and differing counts
 * to an Excel file. Handle builds one date window, runs the SQL through DailyReportJobDataAccess,
 * calls GetDataSynctoMI, passes both results to DailyReportXls, and stores the file name and path
 * on the request. The email and FTP handlers read those fields. Unless the run is manual, Handle
 * then moves the job's next run date, preferring the NextRun value the query computes. Any
 * exception in these steps marks the job as done processing and is logged.
 */
using Exceptionless;
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model.DailyReport;
using ZaltaLin.Service.Helper.Utilities;
using Microsoft.SqlServer.Management.Smo;
using DocumentFormat.OpenXml.Bibliography;
using System.Reflection;
using static System.Net.WebRequestMethods;
using Newtonsoft.Json;
using OfficeOpenXml;
using System.Drawing;
using OfficeOpenXml.Style;





// ReSharper disable CommentTypo

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public class DataQueryHandler : IDailyReportReceiver<DailyReportJobModel>
    {
        readonly ILog _logger = LogManager.GetLogger("DataQueryHandler");
        /// <summary>
        /// The steps run in this order inside one try because the workbook needs both result sets
        /// and the next-run update needs the query row. The date strings are built once, so the
        /// SQL, the portal request and the sheet all use the same window.
        /// </summary>
        public void Handle(DailyReportJobModel request)
        {
            DateTime startdate;
            string datestringstartdate;
            DateTime enddate;
            string datestringenddate;
           
            // Start is midnight at the beginning of yesterday by the local clock. For example, a
            // run at 01:30 on day D covers D-1 00:00:00 up to D 00:00:00.
            startdate = DateTime.Now.AddDays(-1).Date;
            // The same text is placed into the SQL literal, the portal query string and the sheet
            // cells.
            datestringstartdate = startdate.ToString("yyyy-MM-dd HH:mm:ss");
            // End is midnight today, the same value as DateTime.Now.Date. SQL BETWEEN includes
            // both ends, so a record stamped exactly at midnight counts in this window and again
            // in the next day's.
            enddate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            datestringenddate = enddate.ToString("yyyy-MM-dd HH:mm:ss");
            // The dates are spliced into the SQL as text literals, and the query returns one row.
            // NextRun is 02:00 on the day after the SQL server's current date. Sale,
            // CustomerCharge and the tables reached through Sale are filtered by the window, with
            // child rows kept only when their parent Sale's StartDate falls inside it. The
            // remaining reference tables are counted in full.
            string sqlQueryShow = @"DECLARE @StartDate DATETIME, @EndDate DATETIME;
                                    SET @StartDate = '<<StartDate>>';
                                    SET @EndDate = '<<EndDate>>';
                                    SELECT
	                                    GETDATE() AS AsOf,
                                        DATEADD(HOUR, 2, CAST(DATEADD(DAY, 1, CAST(GETDATE() AS DATE)) AS DATETIME)) AS 'NextRun',
	                                    'FROM:' + CONVERT(NVARCHAR(50),  FORMAT(@StartDate, 'yyyy-MM-dd HH:mm:ss'))+ '  TO:' + CONVERT(NVARCHAR(50), FORMAT(@EndDate, 'yyyy-MM-dd HH:mm:ss')) AS  DateRange,
                                        (SELECT COUNT(*) FROM [Sale] WHERE StartDate BETWEEN @StartDate AND @EndDate) AS Sale,
                                        (SELECT COUNT(*) FROM [SaleItem] si LEFT JOIN Sale s ON s.SaleID = si.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate) AS SaleItem,
                                        (SELECT COUNT(*) FROM [SaleDiscount] sd LEFT JOIN Sale s ON s.SaleID = sd.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate) AS SaleDiscount,
                                        (SELECT COUNT(*) FROM [SaleItemDiscount] sid LEFT JOIN SaleItem si ON si.SaleItemID = sid.SaleItemID LEFT JOIN Sale s ON s.SaleID = si.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate) AS SaleItemDiscount,
                                        (SELECT COUNT(*) FROM [SaleMedia] sm LEFT JOIN Sale s ON s.SaleID = sm.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate) AS SaleMedia,
                                        (SELECT COUNT(*) FROM [SaleTax] st LEFT JOIN Sale s ON s.SaleID = st.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate ) AS SaleTax,
                                        (SELECT COUNT(*) FROM [SaleTender] st LEFT JOIN Sale s ON s.SaleID = st.SaleID WHERE s.StartDate BETWEEN @StartDate AND @EndDate) AS SaleTender,
                                        (SELECT COUNT(*) FROM [CustomerCharge] WHERE ChargeDate BETWEEN @StartDate AND @EndDate) AS CustomerCharge,
	                                    (SELECT COUNT(*) FROM [Customer]) AS Customer,
	                                    (SELECT COUNT(*) FROM [DeliveryZone]) AS DeliveryZone,
	                                    (SELECT COUNT(*) FROM [Department]) AS Department,
	                                    (SELECT COUNT(*) FROM [DinePointJobCode]) AS DinePointJobCode,
	                                    (SELECT COUNT(*) FROM [DinePointOrderType]) AS DinePointOrderType,
	                                    (SELECT COUNT(*) FROM [DinePointRevenueCenter]) AS DinePointRevenueCenter,
	                                    (SELECT COUNT(*) FROM [DinePointServingPeriod]) AS DinePointServingPeriod,
	                                    (SELECT COUNT(*) FROM [Discount]) AS Discount,
	                                    (SELECT COUNT(*) FROM [Employee]) AS Employee,
	                                    (SELECT COUNT(*) FROM [Item]) AS Item,
	                                    (SELECT COUNT(*) FROM [ItemModifier]) AS ItemModifier,
	                                    (SELECT COUNT(*) FROM [ItemPrice]) AS ItemPrice,
	                                    (SELECT COUNT(*) FROM [Media]) AS Media,
	                                    (SELECT COUNT(*) FROM [Tax]) AS Tax
	                                    "
	                                    .Replace("<<StartDate>>", datestringstartdate)
                                        .Replace("<<EndDate>>", datestringenddate); 

            try
            {
                _logger?.Info("start Executing script....");

                // .Result blocks until the query finishes. A failure inside the task arrives
                // wrapped in AggregateException, so it reaches the general catch rather than the
                // DbException one.
                var localDBData =DailyReportJobDataAccess.DataQueryAsync(sqlQueryShow).Result;

                _logger?.Info("End of Executing script.... Local DB");

                _logger?.Info("start Call Api MI....");

                // Url2 only supplies the portal's scheme, host and port, and the token is trimmed
                // before use as the API key. This call returns an empty string instead of
                // throwing, so a portal failure shows up later when the workbook is built.
                var datafromMIapi=GetDataSynctoMI(request.GeneralConfig.DataPortlApiAccount.Url2, request.GeneralConfig.DataPortlApiAccount.Token.Trim()
                    , request.GeneralConfig.SiteInformation.SiteId
                    , datestringstartdate,datestringenddate).Result;

               

                _logger?.Info("End Call Api MI.... ");
                // "hh" is the 12-hour hour with no AM/PM marker, so 14:05:09 becomes ...020509.
                var timestamp = DateTime.Now.ToString("yyyyMMddhhmmss");

                // The site id and site name are inserted as they are. For site id 101 named Main,
                // the name is 101_Main_DailySyncingReport_<timestamp>.xlsx.
                var fileNameXls = request.GeneralConfig.SiteInformation.SiteId + "_" + request.GeneralConfig.SiteInformation.Name + "_DailySyncingReport_" + timestamp + ".xlsx";

                // The folder and file name are joined with a backslash. The bool result is not
                // checked, so the name and path below are stored even if no file was written.
                DailyReportXls(request.CustomConfig.LocalPathFile + @"\" + fileNameXls, localDBData, datafromMIapi, datestringstartdate, datestringenddate);

                request.EmailAttachmentFilename = fileNameXls;
                // The email handler attaches the file at this full path. The FTP handler rebuilds
                // the path from LocalPathFile and the file name instead.
                request.EmailAttachmentFilepath = request.CustomConfig.LocalPathFile + @"\" + fileNameXls;

                // The fallback is the stored next run date plus one day; it is kept if the query
                // row is missing or its NextRun does not parse.
                var newNextRunDatTime = Convert.ToDateTime(request.Job.NextRunDate).AddDays(1);
                try
                {
                    if (localDBData !=null)
                    {
                        // NextRun goes through its string form and Convert.ToDateTime, so it must
                        // parse under the current culture. A parse failure is only logged, and the
                        // fallback stays.
                        newNextRunDatTime = Convert.ToDateTime(localDBData.NextRun.ToString());
                        _logger?.Info(String.Format("Parsing next run date {0}.", newNextRunDatTime));
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Info("Failed to cast the next run date " + ex.Message);
                }

                // Manual runs leave the schedule as it is.
                if (!request.ManualRun)
                {
                    _logger?.Info(String.Format("Attempt to set the next run date to {0}", newNextRunDatTime));
                    DailyReportJobDataAccess.UpdateTaskNextRunDate(request.Job.Id, newNextRunDatTime);
                    _logger?.Info(String.Format("Successfully updated the next run date to {0}.", newNextRunDatTime));
                }
            }
            catch (System.Data.Common.DbException excepData)
            {

                // Both catch blocks log the error and mark the job as done processing, so nothing
                // is rethrown to the caller.
                _logger?.Error(excepData);
                DailyReportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
            }
            catch (Exception ex)
            {

                _logger?.Error(ex);

                DailyReportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
            }
        }


        /// <summary>
        /// Writes matching counts first, then, only if any differ, a mismatch block below them. Any
        /// exception, including an empty or invalid portal reply, is logged and makes it return
        /// false.
        /// </summary>
        private bool DailyReportXls(string filePath, DailySyncingReportDTO localDB, string DataMI, string startDate, string endDate)
        {
            // Stays false unless the workbook is saved without an exception.
            bool isSucess = false;


            try
            {
                // Deserialize the MI data
                var miDb = JsonConvert.DeserializeObject<DailySyncingReportDTO>(DataMI);

                // Collect all the equal properties between localDB and miDb
                var equalProperties = localDB.GetType().GetProperties()
                    .Where(prop => object.Equals(prop.GetValue(localDB), prop.GetValue(miDb)))
                    .Select(prop => new
                    {
                        TableName = prop.Name,
                        Value = prop.GetValue(localDB),
                        valueMI = prop.GetValue(miDb)
                    })
                    .ToList();


                // Together with the list above, this splits every public property of localDB's
                // type into equal and unequal, using object.Equals on the boxed values. AsOf,
                // NextRun and DateRange are compared here too and are filtered out further down.
                var NotEqualProperties = localDB.GetType().GetProperties()
                    .Where(prop => !object.Equals(prop.GetValue(localDB), prop.GetValue(miDb)))
                    .Select(prop => new
                    {
                        TableName = prop.Name,
                        Value = prop.GetValue(localDB),
                        valueMI = prop.GetValue(miDb)
                    })
                    .ToList();

                // Create a new Excel package
                using (var package = new ExcelPackage())
                {
                    // Create a worksheet named "Daily Syncing Report"
                    var worksheet = package.Workbook.Worksheets.Add("Daily Syncing Report");

                    // Add the title "Daily Syncing Report" and format it
                    worksheet.Cells[1, 1].Value = "Daily Syncing Report";
                    worksheet.Cells[1, 1].Style.Font.Bold = true;
                    worksheet.Cells[1, 1].Style.Font.Size = 14;
                    worksheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells[1, 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                    // Merge the title cell A1
                    worksheet.Cells[1, 1, 1, 1].Merge = true;

                    // Add "Asof" and the current date
                    worksheet.Cells[2, 1].Value = "Asof:";
                    // This is the local machine's time formatted with the current culture, not the
                    // AsOf value from the query.
                    worksheet.Cells[2, 2].Value = DateTime.Now.ToString();

                    // Add "DataRange" label with formatting
                    worksheet.Cells[4, 1].Value = "DataRange";
                    worksheet.Cells[4, 1].Style.Font.Bold = true;
                    worksheet.Cells[4, 1].Style.Font.Size = 12;
                    worksheet.Cells[4, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells[4, 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    worksheet.Cells[4, 1, 4, 1].Merge = true;

                    // Add the "Date" range below DataRange
                    worksheet.Cells[5, 1].Value = "FROM:";
                    // The dates are written as text, not as Excel date values.
                    worksheet.Cells[5, 2].Value = startDate;
                    worksheet.Cells[6, 1].Value = "TO:";
                    worksheet.Cells[6, 2].Value = endDate;

                    // Add the title "MATCH DATA" and format it
                    worksheet.Cells[8, 1].Value = "MATCH DATA";
                    worksheet.Cells[8, 1].Style.Font.Bold = true;
                    worksheet.Cells[8, 1].Style.Font.Size = 12;
                    worksheet.Cells[8, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells[8, 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                    // Apply background color (Green)
                    worksheet.Cells[8, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    worksheet.Cells[8, 1].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.Green); // Set green background

                    // Merge the title cell A8
                    worksheet.Cells[8, 1, 8, 1].Merge = true;


                    // Add headers for properties and values
                    worksheet.Cells[9, 1].Value = "Table";
                    // FPOS holds the local database count, and MI holds the portal's count.
                    worksheet.Cells[9, 2].Value = "FPOS";
                    worksheet.Cells[9, 3].Value = "MI";

                    // Set column widths based on content
                    worksheet.Column(1).Width = 25.43;
                    worksheet.Column(2).Width = 20.29;
                    worksheet.Column(3).Width = 11.14;

                    // Write the matching properties and their values to the worksheet
                    var filteredList = equalProperties
                   .Where(x => x.TableName != "AsOf" && x.TableName != "NextRun" && x.TableName != "DateRange")
                   .ToList();
                    // Data rows start at row 10, directly under the header on row 9; with 20
                    // matches they fill rows 10 to 29.
                    for (int i = 0; i < filteredList.Count; i++)
                    {
                        worksheet.Cells[i + 10, 1].Value = filteredList[i].TableName;
                        worksheet.Cells[i + 10, 2].Value = filteredList[i].Value;
                        worksheet.Cells[i + 10, 3].Value = filteredList[i].valueMI;
                    }

                    // Apply formatting to the table range (A9:C<last row>)
                    using (var range = worksheet.Cells[$"A9:C{filteredList.Count + 9}"])
                    {
                        // Set font style
                        range.Style.Font.Bold = true;
                        // The formatted range runs from the header to the last data row, for
                        // example A9:C29 for 20 matches. With no matches it covers just the header
                        // row A9:C9.
                        range.Style.Font.Size = 12;

                        // Set background color for the table
                        range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                        range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);

                        // Set border style for the table
                      
                        range.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        range.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                        range.Style.Border.Right.Style = ExcelBorderStyle.Thin;

                        range.Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);
                        range.Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
                        range.Style.Border.Left.Color.SetColor(System.Drawing.Color.Black);
                        range.Style.Border.Right.Color.SetColor(System.Drawing.Color.Black);

                        // Alignment for the data in the rows
                        range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    }


                    // The three non-count properties are dropped, so differences in them alone
                    // never add the mismatch block.
                    var notMatchFilteredList = NotEqualProperties
                  .Where(x => x.TableName != "AsOf" && x.TableName != "NextRun" && x.TableName != "DateRange")
                  .ToList();

                    // Row filteredList.Count + 10 is left blank, followed by the title, the header
                    // and the data. For example, with 20 matches and 3 mismatches, the blank is
                    // row 30, the title row 31, the header row 32 and the data rows 33 to 35.
                    if (notMatchFilteredList.Count> 0) {
                        // Add the title "NOT MATCH" and format it
                        worksheet.Cells[filteredList.Count + 11, 1].Value = "NOT MATCH";
                        worksheet.Cells[filteredList.Count + 11, 1].Style.Font.Bold = true;
                        worksheet.Cells[filteredList.Count + 11, 1].Style.Font.Size = 12;
                        worksheet.Cells[filteredList.Count + 11, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        worksheet.Cells[filteredList.Count + 11, 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

                        // Apply background color (Red)
                        worksheet.Cells[filteredList.Count + 11, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        worksheet.Cells[filteredList.Count + 11, 1].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.Red); // Set red background

                        // Merge the title cell
                        worksheet.Cells[filteredList.Count + 11, 1].Merge = true;


                        // Add headers for properties and values
                        worksheet.Cells[filteredList.Count + 12, 1].Value = "Table";
                        worksheet.Cells[filteredList.Count + 12, 2].Value = "FPOS";
                        worksheet.Cells[filteredList.Count + 12, 3].Value = "MI";



                        // Add non-matching properties to the Excel file
                        for (int i = 0; i < notMatchFilteredList.Count; i++)
                        {
                            // The offset of 13 places the first mismatch right under the header on
                            // row filteredList.Count + 12.
                            worksheet.Cells[i + filteredList.Count + 13, 1].Value = notMatchFilteredList[i].TableName;
                            worksheet.Cells[i + filteredList.Count + 13, 2].Value = notMatchFilteredList[i].Value;
                            worksheet.Cells[i + filteredList.Count + 13, 3].Value = notMatchFilteredList[i].valueMI;
                        }

                        // Apply formatting to the table range
                        using (var range = worksheet.Cells[$"A{filteredList.Count + 12}:C{filteredList.Count + notMatchFilteredList.Count + 12}"])
                        {
                            // Set font style
                            range.Style.Font.Bold = true;
                            // The styled range covers the header plus every mismatch row, for
                            // example A32:C35 in the 20-match, 3-mismatch case.
                            range.Style.Font.Size = 12;

                            // Set background color for the table
                            range.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            range.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightPink);

                            // Set border style for the table
                            range.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            range.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                            range.Style.Border.Right.Style = ExcelBorderStyle.Thin;

                            range.Style.Border.Top.Color.SetColor(System.Drawing.Color.Black);
                            range.Style.Border.Bottom.Color.SetColor(System.Drawing.Color.Black);
                            range.Style.Border.Left.Color.SetColor(System.Drawing.Color.Black);
                            range.Style.Border.Right.Color.SetColor(System.Drawing.Color.Black);

                            // Alignment for the data in the rows
                            range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                        }
                    }


                    // Save the Excel package to the specified file path
                    package.SaveAs(new FileInfo(filePath));
                }

                Console.WriteLine("Excel report generated successfully.");
                // This is reached only after SaveAs returns.
                isSucess = true;
            }
            catch (Exception ex)
            {
                // The failure is only logged here; the caller goes on with the same file name and
                // path either way.
                _logger?.Error(ex);
                isSucess = false;
            }

            return isSucess;

        }

        /// <summary>
        /// Returns the portal's JSON body, or an empty string on any failure; non-success status
        /// codes and exceptions are logged.
        /// </summary>
        private async Task<string> GetDataSynctoMI(string Url, string token,string siteId, string startdate,string enddate)
        {
            var result = string.Empty;
            try
            {
                // A new HttpClient is created for each call and disposed when the using block
                // ends.
                using (HttpClient client = new HttpClient())
                {
                    // A null or malformed Url throws here, and the catch below turns that into an
                    // empty result.
                    Uri uri = new Uri(Url);

                    // Only the scheme, host and port of the configured URL are kept, and a fixed
                    // API path replaces any path it had. Uri.Port supplies the scheme's default
                    // port when none is written, so the port is always explicit.
                    string apiUrl = $"{uri.Scheme}://{uri.Host}:{uri.Port}/api/v4/dailydatasyncing/GetDailySyncing";
                    // The site id and date strings are appended as they are, including the space
                    // and colons in the dates.
                    string fullUrl = apiUrl + "?siteId=" + siteId + "&startdate=" + startdate + "&enddate="+ enddate;

                    // Set additional headers if needed
                    client.DefaultRequestHeaders.Add("accept", "*/*");
                    // The trimmed token from the config travels as the x-api-key header.
                    client.DefaultRequestHeaders.Add("x-api-key", token);

                    // Send the GET request
                    HttpResponseMessage response = await client.GetAsync(fullUrl);

                    // Check if the response was successful
                    if (response.IsSuccessStatusCode)
                    {
                        // Read the response content
                        result = await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        // The body is not read, so the result stays empty.
                        _logger?.Error($"GetDataSynctoMI :: Request failed with status code: {response.StatusCode}");
                    }

                }

               
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
            }

            return result;
        }


    }
}
