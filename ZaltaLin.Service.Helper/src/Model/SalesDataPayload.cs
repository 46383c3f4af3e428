using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Rows of one sales script run for one operation (Update, Insert or Delete), posted upstream
    /// as they are. Only the count that matches the operation is set.
    /// </summary>
    public class SalesDataPayload
    {
        public Guid SyncID { get; set; }
        public string TableName { get; set; }
        public string Operation { get; set; }
        public int UpdateCount { get; set; }
        public int InsertCount { get; set; }
        public IEnumerable<dynamic> Data { get; set; }
    }
}
