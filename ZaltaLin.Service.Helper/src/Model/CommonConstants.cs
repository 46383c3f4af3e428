namespace ZaltaLin.Service.Helper.Model
{
    public static class CommonConstants
    {
        /// <summary>
        /// Caption of message boxes, as the other screens spell it.
        /// </summary>
        public const string ErrorHandlingTitle = "SI Agent";

        /// <summary>
        /// Date format for dates written into SQL text.
        /// </summary>
        public const string SqlDateParamFormat = "yyyy-MM-dd HH:mm:ss.fff";
    }
}
