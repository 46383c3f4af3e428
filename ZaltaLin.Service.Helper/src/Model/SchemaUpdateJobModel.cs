/*
 * SchemaUpdateJobModel adds nothing to JobModelBase. SchemaUpdateBaseModel does not inherit from
 * it and defines its own id, file and path fields, plus a process date, a server name and a status
 * string.
 */
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class SchemaUpdateJobModel : JobModelBase {

    }
    public class SchemaUpdateBaseModel
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Path { get; set; }
        public DateTime Dateprocess { get; set; }
        public string servername { get; set; }
        public string status { get; set; }
    }
}
