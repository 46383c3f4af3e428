// Stand-in for the SqlTableDependency library (SQL Server change notifications through Service
// Broker). Its only user in this code base is never constructed, so this is plain: it keeps the
// connection string and table name and reports its status; it raises no change events. Called
// members only.
using System;
using TableDependency.SqlClient.Base.Enums;
using TableDependency.SqlClient.Base.EventArgs;

namespace TableDependency.SqlClient
{
    public class SqlTableDependency<T> : IDisposable where T : class, new()
    {
        public SqlTableDependency(string connectionString, string tableName = null)
        {
            ConnectionString = connectionString;
            TableName = tableName ?? typeof(T).Name;
            Status = TableDependencyStatus.None;
        }

        public string ConnectionString { get; }
        public string TableName { get; }
        public TableDependencyStatus Status { get; private set; }

        public event EventHandler<RecordChangedEventArgs<T>> OnChanged;
        public event EventHandler<ErrorEventArgs> OnError;

        public void Start(int timeOut = 120, int watchDogTimeOut = 180)
        {
            Status = TableDependencyStatus.Starting;
        }

        public void Stop()
        {
            Status = TableDependencyStatus.StopDueToCancellation;
        }

        public void Dispose()
        {
            Stop();
            OnChanged = null;
            OnError = null;
        }
    }
}

namespace TableDependency.SqlClient.Base.Enums
{
    public enum TableDependencyStatus
    {
        None,
        Starting,
        StopDueToCancellation,
        StopDueToError
    }

    public enum ChangeType
    {
        None
    }
}

namespace TableDependency.SqlClient.Base.EventArgs
{
    using TableDependency.SqlClient.Base.Enums;

    public class RecordChangedEventArgs<T> : System.EventArgs where T : class, new()
    {
        public RecordChangedEventArgs(T entity, ChangeType changeType)
        {
            Entity = entity;
            ChangeType = changeType;
        }

        public T Entity { get; }
        public ChangeType ChangeType { get; }
    }

    public class ErrorEventArgs : System.EventArgs
    {
        public ErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
