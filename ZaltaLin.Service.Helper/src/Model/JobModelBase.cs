/*
 * Is the shared set of fields for scheduled jobs: file and output locations, next run time,
 * format, order, selection and email target.
 */
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class JobModelBase
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Path { get; set; }
        public DateTime NextRunDate { get; set; }
        public string Format { get; set; }
        public string OutputPath { get; set; }
        /// <summary>
        /// Sequence is nullable, so an unordered job carries null rather than 0.
        /// </summary>
        public int? Sequence { get; set; }
        public bool IsSelected { get; set; }
        public string EmailTo { get; set; }
        /// <summary>
        /// This is nullable but starts as true, so it is only false or null when set that way.
        /// </summary>
        public bool? ForUploadToFtp { get; set; } = true;
    }
}
