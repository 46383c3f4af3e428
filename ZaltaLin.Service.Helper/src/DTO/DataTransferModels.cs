using Newtonsoft.Json;
using ZaltaLin.Service.Helper;
using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.DTO
{
    /// <summary>
    /// Delivery Zone DTO
    /// </summary>
    public class DeliveryZoneDTO
    {
        /// <summary>
        /// Delivery zone ID.
        /// </summary>
        public Guid DeliveryZoneID { get; set; }
        /// <summary>
        /// Delivery zone index.
        /// </summary>
        public int ZoneIndex { get; set; }
        /// <summary>
        /// region ID.
        /// </summary>
        public Guid RegionID { get; set; }
        /// <summary>
        /// Delivery zone name.
        /// </summary>
        public string ZoneName { get; set; }
        /// <summary>
        /// Amount.
        /// </summary>
        public int Amount { get; set; }
        /// <summary>
        /// Driver amount.
        /// </summary>
        public int DriverAmount { get; set; }
        /// <summary>
        /// Is Service charge.
        /// </summary>
        public bool IsServiceCharge { get; set; }
    }

    /// <summary>
    /// Delivery Zone Parent Object DTO
    /// </summary>
    public class DeliverZoneParentObjectDTO
    {
        /// <summary>
        /// For Receiving Delivery Zone Object.
        /// </summary>
        public List<DeliveryZoneDTO> DeliveryZone { get; set; }
    }

    /// <summary>
    /// Generic table DTO.
    /// </summary>
    public class GenericDTO
    {
        /// <summary>
        /// Both dictionaries start empty, so a record built here or deserialized without those keys
        /// never has null Data or Schema, and callers can add fields without a null check.
        /// </summary>
        public GenericDTO()
        {
            // Field values are held as strings keyed by field name; the matching entry in Schema
            // gives the type to read each value back as.
            Data = new Dictionary<string, string>();
            // Keys here are meant to match the keys in Data, but nothing enforces it, so a field
            // present in one dictionary may be missing from the other.
            Schema = new Dictionary<string, string>();
        }
        /// <summary>
        /// Table Name
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Table Fields and DAta
        /// </summary>
        public Dictionary<string, string> Data { get; set; }
        /// <summary>
        /// Table Field Schema
        /// </summary>
        public Dictionary<string, string> Schema { get; set; }
    }

    /// <summary>
    /// Item Modifier DTO
    /// </summary>
    public class ItemModifierDTO
    {
        /// <summary>
        /// Item Modifier ID.
        /// </summary>
        public Guid ItemModifierID { get; set; }
        /// <summary>
        /// Item ID.
        /// </summary>
        public Guid ItemID { get; set; }
        /// <summary>
        /// Item modifier Index.
        /// </summary>
        public int ModifierIndex { get; set; }
        /// <summary>
        /// Modifier Name.
        /// </summary>
        public string ModifierName { get; set; }
        /// <summary>
        /// Is Selected
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
