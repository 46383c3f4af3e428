namespace ZaltaLin.Service.Helper.Services
{
    /// <summary>
    /// Cache of per-table sync cursors and flags, kept as fields of a key.
    /// </summary>
    public interface IRedisCacheHelper
    {
        string SyncID { get; }
        string ReSync { get; }
        T GetCachedObject<T>(string key, string field);
        void SetCachedObject(string field, string key, object value);
        void RemoveData(string key, string field);
    }
}
