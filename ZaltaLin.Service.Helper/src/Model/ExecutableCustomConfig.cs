/*
 * Holds a single file path for the executable job's settings.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class ExecutableCustomConfig
    {
        public string FilePath { get; set; }
    }
}
