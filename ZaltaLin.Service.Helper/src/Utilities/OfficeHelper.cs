using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

using Path = System.IO.Path;
using Directory = System.IO.Directory;

using ListItem = DocumentFormat.OpenXml.Wordprocessing.ListItem;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using ZaltaLin.Service.Helper.Enums;
using System.Data;

namespace ZaltaLin.Service.Helper.Utilities
{
    public class OfficeHelper
    {
        /// <summary>
        /// Writes each table of the data set to its own worksheet, a header row of column names and
        /// then every row, with all cells stored as text.
        /// </summary>
        public static void ExportDataSetToExcel(DataSet ds, string outputPath)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(outputPath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                document.WorkbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                document.WorkbookPart.Workbook.Sheets = new DocumentFormat.OpenXml.Spreadsheet.Sheets();

                var sheetCounter = 1;

                // We don't need the source query, remove because it's included together in the dataset
                List<DataRow> headerQueryXlLabel = ds.Tables[ds.Tables.Count - 1].AsEnumerable().Select(x => x).ToList();
                // The last table is read as sheet-name labels before this check, so with fewer
                // than four tables it stays in the set and is exported as a sheet of its own.
                if (ds.Tables.Count >= 4)
                {
                    ds.Tables.RemoveAt(ds.Tables.Count-1);
                }

                foreach (DataTable dt in ds.Tables)
                {
                    Sheet sheet;

                    // Add a WorksheetPart to the WorkbookPart.
                    WorksheetPart worksheetPart = document.WorkbookPart.AddNewPart<WorksheetPart>();
                    var sheetData = new SheetData();
                    worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(sheetData);

                    // Add Sheets to the Workbook.    
                    Sheets sheets = document.WorkbookPart.Workbook.GetFirstChild<Sheets>();

                    // Get the relationship ID of the WorkbookPart.    
                    string relationshipId = document.WorkbookPart.GetIdOfPart(worksheetPart);

                    // Get a unique ID for the new sheet.  
                    uint sheetId = 1;

                    // Sheet IDs run one above the highest already appended, so they go 1, 2, 3 in
                    // table order.
                    if (sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Count() > 0)
                    {
                        sheetId = sheets.Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Select(s => s.SheetId.Value).Max() + 1;
                    }
                    // Custom names apply only when the label row has more than two columns; the
                    // sheet ID picks the column, so sheet 1 takes column 0 and sheet 3 takes
                    // column 2. An empty label table takes the fallback names.
                    if ((from x in headerQueryXlLabel.ToArray() select x.ItemArray).FirstOrDefault()?.Count() > 2)
                    {
                        var sheetCustomName = headerQueryXlLabel.Select(x => x.ItemArray[(int)sheetId-1]).ToList();
                        string sheetname = sheetCustomName[0].ToString();
                        sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet() { Id = relationshipId, SheetId = sheetId, Name = sheetname };
                    }
                    else
                    {
                        // Fallback names by position: first sheet Details, second Summary, every
                        // later sheet AddedInfo.
                        sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet() { Id = relationshipId, SheetId = sheetId, Name = (sheetCounter == 1? "Details" : (sheetCounter == 2) ? "Summary" : "AddedInfo") };
                    }

                    // Append the new worksheet and associate it with the workbook.    
                    sheets.Append(sheet);

                    //Add Header Row.  
                    Row headerRow = new Row();
                    List<string> columns = new List<string>();
                    foreach (System.Data.DataColumn column in dt.Columns)
                    {
                        columns.Add(column.ColumnName);

                        Cell cell = new Cell();
                        cell.DataType = CellValues.String;
                        cell.CellValue = new CellValue(column.ColumnName);
                        headerRow.AppendChild(cell);
                    }
                    sheetData.AppendChild(headerRow);

                    //Add the Content Rows.  
                    foreach (DataRow dsrow in dt.Rows)
                    {
                        Row newRow = new Row();
                        foreach (String col in columns)
                        {
                            Cell cell = new Cell();
                            cell.DataType = CellValues.String;
                            // Every value goes through ToString, so numbers and dates land as
                            // text, and DBNull becomes an empty string.
                            cell.CellValue = new CellValue(dsrow[col].ToString());
                            newRow.AppendChild(cell);
                        }
                        sheetData.AppendChild(newRow);
                    }
                    sheetCounter++;
                }
                document.WorkbookPart.Workbook.Save();
                document.Close();
            }
        }
    }
}
