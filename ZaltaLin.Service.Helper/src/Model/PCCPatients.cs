/*
 * Defines the JSON-facing shapes for a patient-data exchange. SIConnectResponse maps its keys
 * explicitly with Newtonsoft attributes, and the other types rely on property names. The org
 * master list rows give the organisation, facility, store, paging and secret values used to build
 * Pccpayload requests. PCCResult returns a page of Data summaries with a Paging object,
 * PccGetpatientResult is one patient's full record, and SIConnectResult reports error flags and
 * new and updated counts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Model
{
    public class SIConnectResponse
    {
        /// <summary>
        /// JsonProperty fixes each JSON key regardless of the C# name. For "status-code" it is
        /// required, since a hyphen cannot appear in a C# identifier.
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "status-code")]
        public int StatusCode { get; set; }

        [JsonProperty(PropertyName = "result")]
        public string Result { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }

    public class SIC_PccOrgMasterList
    {
        /// <summary>
        /// OrgUUID is a Guid here and in Pccpayload, but PCCGetPatientRequest and the result types
        /// hold it as a string. Moving between them needs a conversion.
        /// </summary>
        public Guid OrgUUID { get; set; }
        public int facId { get; set; }
        public int StoreNumber { get; set; }
        public int SiteId { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public string pccSecretkey { get; set; }
        /// <summary>
        /// This is nullable here, but SIC_MealPlanInformation.ResetStartDate is a non-nullable
        /// DateTime, so a null must be handled before copying across.
        /// </summary>
        public DateTime? ResetStartDate { get; set; }
        public int SIC_ID { get; set; }
        public int MealPlanID { get; set; }
        public string Secretkey { get; set; }
        public string Facility_code { get; set; }
    }

    /// <summary>
    /// Carries a subset of SIC_PccOrgMasterList: only the five identity fields, without paging,
    /// secrets or dates.
    /// </summary>
    public class SIC_PccOrgMasterListView
    {
        public Guid OrgUUID { get; set; }
        public int facId { get; set; }
        public int StoreNumber { get; set; }
        public int SiteId { get; set; }
        public int SIC_ID { get; set; }
    }

    public class SICToken
    {
        public int StatusCode { get; set; }
        public string AccessToken { get; set; }
    }

    public class Pccpayload
    {
        public int StoreNumber { get; set; }
        public int FacilityId { get; set; }
        public Guid OrgUuid { get; set; }
        /// <summary>
        /// The paging ints default to 0 when not set.
        /// </summary>
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public string pccSecretkey { get; set; }
        public string patientStatus { get; set; }
        public string access_token { get; set; }
        public string facilitycode { get; set; }
    }

    public class PCCGetPatientRequest
    {
        public int StoreNumber { get; set; }
        public string OrgUuid { get; set; }
        /// <summary>
        /// PatientId is decimal here, while Data.patientId and PccGetpatientResult.patientId are
        /// int, so values must be converted between them.
        /// </summary>
        public decimal PatientId { get; set; }
        public string access_token { get; set; }
    }

    public class Data
    {
        public int orgId { get; set; }
        public string orgUuid { get; set; }
        public int facId { get; set; }
        /// <summary>
        /// Without attributes, Newtonsoft matches these lowercase names to the JSON keys, and its
        /// default matching ignores case.
        /// </summary>
        public int patientId { get; set; }
        public string medicalRecordNumber { get; set; }
        public string medicareNumber { get; set; }
        public string patientExternalId { get; set; }
        public string patientStatus { get; set; }
        public string lastName { get; set; }
        public string firstName { get; set; }
        public string prefix { get; set; }
        public bool outpatient { get; set; }
        public int ompId { get; set; }
        /// <summary>
        /// The dates are kept as strings, so no date parsing happens on this type.
        /// </summary>
        public string birthDate { get; set; }
        public string admissionDate { get; set; }
        public string dischargeDate { get; set; }
        public bool waitingList { get; set; }
        public bool hasPhoto { get; set; }
        public string gender { get; set; }
        public string languageCode { get; set; }
        public string languageDesc { get; set; }
        public string religion { get; set; }
        public string citizenship { get; set; }
        public string maritalStatus { get; set; }
        public bool deceased { get; set; }
        public string roomDesc { get; set; }
        public string unitDesc { get; set; }
    }

    public class Paging
    {
        /// <summary>
        /// Paging is a separate object, so a response without a "paging" key leaves
        /// PCCResult.paging null.
        /// </summary>
        public bool hasMore { get; set; }
        public int page { get; set; }
        public int pageSize { get; set; }
    }

    public class PCCResult
    {
        /// <summary>
        /// This is null if the response has no "data" array, and empty if the array has no items.
        /// </summary>
        public IList<Data> data { get; set; }
        public Paging paging { get; set; }
    }

    public class PCCPatientsDetail
    {
        public int New { get; set; }
        public int Update { get; set; }
    }

    public class SIConnectResult
    {
        public bool HasError { get; set; }
        public bool IsServerError { get; set; }
        public bool IsUserRequestFormatError { get; set; }
        /// <summary>
        /// Messages is typed as object, so each item's shape is decided by whatever fills the list.
        /// </summary>
        public IList<object> Messages { get; set; }
        public string PccResponse { get; set; }
        /// <summary>
        /// Holds the New and Update counts as plain ints that start at 0.
        /// </summary>
        public PCCPatientsDetail PCCPatientsDetail { get; set; }
    }

    public class SIC_MealPlanInformation
    {
        public int SIC_ID { get; set; }
        public DateTime SIC_CreateDate { get; set; }
        public string SIC_CreatedBy { get; set; }
        public DateTime SIC_LastModifiedDate { get; set; }
        public string SIC_LastModifiedBy { get; set; }
        public int SIC_SiteID { get; set; }
        public int MealPlanID { get; set; }
        public string MealPlanName { get; set; }
        public string Description { get; set; }
        public int MealPlanTypeID { get; set; }
        public int MealCount { get; set; }
        public DateTime ResetStartDate { get; set; }
    }

    public class PatientRace
    {
        public string raceDesc { get; set; }
    }

    public class PccGetpatientResult
    {
        public int orgId { get; set; }
        public string orgUuid { get; set; }
        public int facId { get; set; }
        public int patientId { get; set; }
        public string medicalRecordNumber { get; set; }
        public string medicareNumber { get; set; }
        public string medicaidNumber { get; set; }
        public string patientExternalId { get; set; }
        public string patientStatus { get; set; }
        public int bedId { get; set; }
        public string bedDesc { get; set; }
        public string roomDesc { get; set; }
        public int roomId { get; set; }
        public string floorDesc { get; set; }
        public int floorId { get; set; }
        public string unitDesc { get; set; }
        public int unitId { get; set; }
        public string lastName { get; set; }
        public string firstName { get; set; }
        public bool outpatient { get; set; }
        public int ompId { get; set; }
        public string birthDate { get; set; }
        public string admissionDate { get; set; }
        public bool waitingList { get; set; }
        public bool hasPhoto { get; set; }
        public string gender { get; set; }
        public string languageCode { get; set; }
        public string languageDesc { get; set; }
        public string smokingStatusCode { get; set; }
        public string smokingStatusDesc { get; set; }
        public string socialBeneficiaryIdentifier { get; set; }
        public string religion { get; set; }
        public string citizenship { get; set; }
        public string maritalStatus { get; set; }
        public PreviousAddress previousAddress { get; set; }
        public string homePhone { get; set; }
        public string email { get; set; }
        public bool deceased { get; set; }
        /// <summary>
        /// Each race entry carries only a description string.
        /// </summary>
        public IList<PatientRace> patientRaces { get; set; }
        public bool isOnLeave { get; set; }
    }

    public class PCC_GetToken
    {
        /// <summary>
        /// expires_in is a string, not a number, so the caller must parse it before using it in any
        /// time arithmetic.
        /// </summary>
        public string access_token { get; set; }
        public string expires_in { get; set; }
    }
}
