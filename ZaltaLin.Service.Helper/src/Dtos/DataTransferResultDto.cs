namespace ZaltaLin.Service.Helper.Dtos
{
    /// <summary>
    /// Result of a table transfer through the data hub.
    /// </summary>
    public class DataTransferResultDto<T>
    {
    }
}
