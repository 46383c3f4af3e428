/*
 * Writes each meal plan to its own semicolon-separated CSV file under the destination folder,
 * named after the plan. The files have no header row, and because EnforceCsvColumnAttribute is
 * set, only members marked with CsvColumn attributes are written.
 */
using LINQtoCSV;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection
{
    public class CsvExporter
    {
        public void Export(IList<MealPlanDto> mealPlan, string destinationPath)
        {
            CsvFileDescription outputFileDescription = new CsvFileDescription
            {
                SeparatorChar = ';',
                FirstLineHasColumnNames = false,
                EnforceCsvColumnAttribute = true
            };
            foreach (var item in mealPlan)
            {
                // Plans that share a name target the same path.
                string filename = destinationPath + "/" + item.MealPlanName + ".csv";
                // CsvContext.Write takes a sequence, so a one-element list gives exactly one row
                // per file.
                List<MealPlanDto> mealPlanDtos = new List<MealPlanDto>();
                mealPlanDtos.Add(item);


                CsvContext cc = new CsvContext();
                cc.Write(mealPlanDtos, filename, outputFileDescription);
            }
        }
    }
}
