// Stand-in for the LINQtoCSV library: writes a real CSV file of T's public properties, in
// declaration order. No column attributes are used by this code base, so all public readable
// properties are written whatever EnforceCsvColumnAttribute says. Called members only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LINQtoCSV
{
    public class CsvFileDescription
    {
        public char SeparatorChar { get; set; } = ',';
        public bool FirstLineHasColumnNames { get; set; } = true;
        public bool EnforceCsvColumnAttribute { get; set; }
    }

    public class CsvContext
    {
        public void Write<T>(IEnumerable<T> values, string fileName, CsvFileDescription fileDescription)
        {
            // Only properties are gathered, so public fields of T are never written, whereas
            // LINQtoCSV writes public fields as well as properties.
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.MetadataToken)
                .ToList();
            var separator = fileDescription.SeparatorChar;
            using (var writer = new StreamWriter(fileName, false))
            {
                if (fileDescription.FirstLineHasColumnNames)
                {
                    writer.WriteLine(string.Join(separator.ToString(), properties.Select(p => Field(p.Name, separator))));
                }
                foreach (var value in values)
                {
                    writer.WriteLine(string.Join(separator.ToString(), properties.Select(p => Field(Format(p.GetValue(value)), separator))));
                }
            }
        }

        private static string Format(object value)
        {
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.CurrentCulture) : value?.ToString() ?? "";
        }

        private static string Field(string text, char separator)
        {
            if (text.IndexOf(separator) < 0 && text.IndexOf('"') < 0 && text.IndexOf('\n') < 0 && text.IndexOf('\r') < 0)
            {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
