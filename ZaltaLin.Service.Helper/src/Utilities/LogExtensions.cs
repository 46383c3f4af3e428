using log4net;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Logging shortcuts on ILog.
    /// </summary>
    public static class LogExtensions
    {
        public static void Span(this ILog logger, string message)
        {
            logger.Info(message);
        }
    }
}
