// Stand-in for System.Data.SQLite (the SQLite ADO.NET provider): hands each call on to
// Mono.Data.Sqlite. Called members only.
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SQLiteConnection(string connectionString)
        {
            // Mono.Data.Sqlite keeps quotes around values ("Data Source='x.db'"); unquote them first.
            var parsed = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Inner = new SqliteConnection(string.Join(";", parsed.Keys.Cast<string>().Select(key => key + "=" + parsed[key])));
        }

        public void Open() => Inner.Open();

        public void Dispose() => Inner.Dispose();
    }

    public class SQLiteCommand : IDisposable
    {
        private readonly SqliteCommand _inner;

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            _inner = new SqliteCommand(commandText, connection.Inner);
        }

        public SQLiteDataReader ExecuteReader() => new SQLiteDataReader(_inner.ExecuteReader());

        public void Dispose() => _inner.Dispose();
    }

    public class SQLiteDataReader : IDisposable
    {
        private readonly SqliteDataReader _inner;

        internal SQLiteDataReader(SqliteDataReader inner)
        {
            _inner = inner;
        }

        public bool Read() => _inner.Read();

        public object GetValue(int ordinal) => _inner.GetValue(ordinal);

        public int GetOrdinal(string name) => _inner.GetOrdinal(name);

        public void Dispose() => _inner.Dispose();
    }
}
