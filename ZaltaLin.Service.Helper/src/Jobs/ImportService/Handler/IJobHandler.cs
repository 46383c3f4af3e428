namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    /// <summary>
    /// Define all methods to facilitate assignment and executation of receviers during request handler
    /// </summary>
    public interface IJobHandler
    {
        /// <summary>
        /// This method is used to perform configration of the handler once instanciated
        /// </summary>
        /// <param name="receivers">An array of receivers that are require. This array can be empty or have 1 or more receiver(s)</param>
        void Initiatialize(params IReceiver<ImportJobModel>[] receivers);

        /// <summary>
        /// This methos is responsible for setting a request and executing it by calling the concrete receiver. 
        /// It also responsible for setting the next handler to be invoked when the current one cannot handle the 
        /// request
        /// </summary>
        /// <param name="request">The request to be exected by the handler</param>
        void Handle(ImportJobModel request);

        /// <summary>
        /// This method is responsible for setting another handler that should be used to handle request in case
        /// the concrete receiver in the current handler fails.
        /// </summary>
        /// <param name="next"></param>
        void SetNext(IReceiver<ImportJobModel> next);
    }

}
