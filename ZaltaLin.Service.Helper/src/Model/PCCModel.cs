/*
 * Holds a URL, a key and a login link, each as a string.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class PCCModel
    {
        public string PccUrl { get; set; }
        public string PccKey { get; set; }
        public string PccLoginLink { get; set; }
    }
}
