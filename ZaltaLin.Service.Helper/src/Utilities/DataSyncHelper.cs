using System.IO;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// File naming for the sync output files.
    /// </summary>
    public static class DataSyncHelper
    {
        /// <summary>
        /// A file name not yet taken in folder: fileName with fileDate appended when given, and a
        /// counter when that name exists already.
        /// </summary>
        public static string GetFilename(string folder, string fileName, string fileDate = null)
        {
            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            if (!string.IsNullOrEmpty(fileDate))
            {
                name += "_" + fileDate;
            }
            var candidate = name + extension;
            for (var i = 1; File.Exists(Path.Combine(folder, candidate)); i++)
            {
                candidate = name + "_" + i + extension;
            }
            return candidate;
        }
    }
}
