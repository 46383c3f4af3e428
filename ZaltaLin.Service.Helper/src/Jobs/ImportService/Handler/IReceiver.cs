namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    /// <summary>
    /// All  concrete receiver must implent thus interface
    /// </summary>
    /// <typeparam name="T">The request to be handled</typeparam>
    public interface IReceiver<T> where T : class
    {
        /// <summary>
        /// Method responsible for performing action related to specified request
        /// </summary>
        /// <param name="request">the request to be handled</param>
        void Handle(T request);
    }

}
