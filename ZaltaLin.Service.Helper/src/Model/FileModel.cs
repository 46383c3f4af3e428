/*
 * Pairs a file name with its path as two independent strings.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class FileModel
    {
        public string Filename { get; set; }
        public string FilePath { get; set; }
    }
}
