/*
 * Envelope types that pair a store number, a sync Guid and a table name with row data, either as a
 * typed list in the generic form or as untyped schema and data objects, plus small holders for
 * column name and type pairs and for keyed items.
 */
using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.DTO
{
    public class BaseDTO<T> where T : class
    {
        /// <summary>
        /// Data starts as an empty list so rows can be added without a null check, though the
        /// public setter can still replace it with null.
        /// </summary>
        public BaseDTO() {
            Data = new List<T>();
        }
        public int StoreNumber { get; set; }
        public Guid SyncID { get; set; }
        public string TableName { get; set; }
        public IList<T> Data { get; set; }
    }
    public class BaseDTO
    {
        public int StoreNumber { get; set; }
        public Guid SyncID { get; set; }
        public string TableName { get; set; }
        public object TableSchema { get; set; }
        public object Data { get; set; }
    }
    public class SCHEMACOLUMNSDTO
    {
        public string COLUMN_NAME { get; set; }
        public string DATA_TYPE { get; set; }
    }
    public class Items
    {
        public Guid ItemId { get; set; }
        public string ItemName { get; set; }
        public Guid Primarykey { get; set; }
        public int Indexkey { get; set; }
    }
}
