using System.Collections.Generic;

namespace ZaltaLin.Service.Helper
{
    /// <summary>
    /// Textual parameter substitution in SQLite statements.
    /// </summary>
    public static class SQLiteQueryExtensions
    {
        /// <summary>
        /// Replaces each @name in the query with the value of that parameter.
        /// </summary>
        public static string SQLiteReplaceParamaters(this string query, Dictionary<string, object> parameters)
        {
            foreach (var parameter in parameters)
            {
                query = query.Replace("@" + parameter.Key, parameter.Value?.ToString());
            }
            return query;
        }
    }
}
