using System;

namespace ZaltaLin.Service.Helper
{
    /// <summary>
    /// Text of an exception for the logs.
    /// </summary>
    public static class LogHelper
    {
        public static string GetErrorDesc(Exception ex)
        {
            return ex.ToString();
        }
    }
}
