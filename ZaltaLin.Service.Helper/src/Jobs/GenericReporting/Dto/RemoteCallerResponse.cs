/*
 * Carries a downloaded report: its file extension and its raw bytes.
 */
namespace ZaltaLin.Service.Helper.Jobs.GenericReporting.Dto
{
    public class RemoteCallerResponse
    {
        public string FileExtension { get; set; }
        public byte[] FileContent { get; set; }
    }
}
