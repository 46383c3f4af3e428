/*
 * Defines the import job record and its schedule presets. RunScheduleModel.DefaultValue builds a
 * new list of two preset cron schedules on each call.
 */
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.Model
{
    public class ImportJob
    {
        public int Id { get; set; }

        public string Filename { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Kept as text; DataQueryHandler parses it with Convert.ToDateTime to compute the next
        /// run.
        /// </summary>
        public string NextRunDate { get; set; }

        public int EnableBeforeAfterResult { get; set; }

        /// <summary>
        /// A value of 1 moves the source file when staging; any other value copies it. Likewise, a
        /// UseFilename value of 1 selects exact-name lookup over folder scanning.
        /// </summary>
        public int DeleteAfterImport { get; set; } = 1;

        public int UseFilename { get; set; } = 1;

        public int OnProcess { get; set; } = 0;
    }

    public class RunScheduleModel
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public string CronValue { get; set; }

        public static IEnumerable<RunScheduleModel> DefaultValue()
        {
            return new List<RunScheduleModel>()
            {
                new RunScheduleModel()
                {
                    Id = 1,
                    Description = "Default",
                    CronValue = "0 0/5 * ? * * *"
                },
                new RunScheduleModel()
                {
                    Id = 2,
                    Description = "Every 4 hours",
                    CronValue = "0 0 0/4 ? * * *"
                },
            };
        }
    }
}
