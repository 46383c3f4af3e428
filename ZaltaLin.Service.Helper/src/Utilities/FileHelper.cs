using System.IO;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Text file reads and writes used by the jobs (query files, saved responses, CSV logs).
    /// </summary>
    public static class FileHelper
    {
        public static string Read(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Writes the text to the file, replacing any earlier content; the folder is created first.
        /// </summary>
        public static void SaveTextToFile(string text, string path)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Appends one line "standardText,text" to the CSV file, creating it when missing.
        /// </summary>
        public static void WriteToCsvFile(string path, string standardText, string text)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.AppendAllText(path, $"\"{standardText?.Replace("\"", "\"\"")}\",\"{text?.Replace("\"", "\"\"")}\"\r\n");
        }
    }
}
