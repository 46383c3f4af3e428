// Stand-in for Topshelf's log4net hook (Topshelf.Log4Net): UseLog4Net() sends the host's own
// messages to log4net instead of the console.
using System;
using log4net;
using Topshelf.Log4Net;

namespace Topshelf
{
    public static class Log4NetConfigurationExtensions
    {
        public static void UseLog4Net(this HostConfigurator configurator)
        {
            configurator.Log = new Log4NetHostLog();
        }
    }
}

namespace Topshelf.Log4Net
{
    /// <summary>
    /// Writes host messages to the log4net logger "Topshelf" (to the console while log4net has no
    /// configuration); errors also go to standard error, so a console user sees them.
    /// </summary>
    public class Log4NetHostLog : HostLog
    {
        private readonly ILog _logger = LogManager.GetLogger("Topshelf");
        private readonly HostLog _console = new ConsoleHostLog();

        private bool Configured => _logger.Logger.Repository.Configured;

        public void Info(string message)
        {
            if (Configured) _logger.Info(message); else _console.Info(message);
        }

        public void Error(string message, Exception exception = null)
        {
            if (Configured) _logger.Error(message, exception);
            _console.Error(message, exception);
        }
    }
}
