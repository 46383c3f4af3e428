/*
 * Matches the "result" object of the access reply that RemoteCaller deserializes; only AccessToken
 * is read there, and MemberNumber is the one nullable field.
 */
namespace ZaltaLin.Service.Helper.Jobs.GenericReporting.Dto
{
    public class TokenResponse
    {
        public int StatusCode { get; set; }
        public string AccessToken { get; set; }
        public int SiteRewardPlan { get; set; }
        public int? MemberNumber { get; set; }
        public int SiteId { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }

    }
}
