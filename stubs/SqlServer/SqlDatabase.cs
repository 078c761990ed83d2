// A stand-in for SQL Server (see Program.cs): one database, held in memory by SQLite, which runs
// the T-SQL once the little that SQLite lacks is translated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// The SQL Server types that a result column is sent as.
    /// </summary>
    internal enum ColumnType
    {
        Guid,
        Int,
        NVarChar
    }

    /// <summary>
    /// A result set: column names and types, and the rows' values as Guid, int, string or null.
    /// </summary>
    internal class QueryResult
    {
        public List<string> Names { get; } = new List<string>();
        public List<ColumnType> Types { get; } = new List<ColumnType>();
        public List<object[]> Rows { get; } = new List<object[]>();
        public int RecordsAffected { get; set; }
    }

    internal class SqlDatabase
    {
        private static readonly Regex IsNull = new Regex(@"\bISNULL(?=\s*\()", RegexOptions.IgnoreCase);

        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");

        private SqlDatabase()
        {
            _connection.Open();
        }

        /// <summary>
        /// A new in-memory database that has run the given T-SQL script.
        /// </summary>
        public static SqlDatabase Load(string script)
        {
            var database = new SqlDatabase();
            if (script.Trim().Length > 0)
            {
                using (var command = new SqliteCommand(Translate(script), database._connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            return database;
        }

        /// <summary>
        /// Makes sys.databases list the given names, as master's does.
        /// </summary>
        public void ListDatabases(IEnumerable<string> names)
        {
            using (var command = new SqliteCommand("ATTACH DATABASE ':memory:' AS sys; CREATE TABLE sys.databases (name NVARCHAR(128));", _connection))
            {
                command.ExecuteNonQuery();
            }
            foreach (string name in names)
            {
                using (var command = new SqliteCommand("INSERT INTO sys.databases (name) VALUES ($name);", _connection))
                {
                    command.Parameters.AddWithValue("$name", name);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs a batch; a column's type comes from its declared type, or for an expression from its
        /// value. Throws SqliteException where SQLite fails.
        /// </summary>
        public QueryResult Query(string sql)
        {
            var result = new QueryResult();
            lock (_connection)
            {
                using (var command = new SqliteCommand(Translate(sql), _connection))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // The types are taken on the first row, where an expression's value shows its
                    // type, or after the last where there is none.
                    while (reader.Read())
                    {
                        if (result.Rows.Count == 0)
                        {
                            AddColumns(reader, result);
                        }
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = Convert(row[i], result.Types[i]);
                        }
                        result.Rows.Add(row);
                    }
                    if (result.Rows.Count == 0)
                    {
                        AddColumns(reader, result);
                    }
                    result.RecordsAffected = reader.RecordsAffected;
                }
            }
            return result;
        }

        private static void AddColumns(SqliteDataReader reader, QueryResult result)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string type;
                try
                {
                    type = reader.GetDataTypeName(i).ToUpperInvariant();
                }
                catch (InvalidOperationException)
                {
                    type = string.Empty;
                }
                result.Names.Add(reader.GetName(i));
                result.Types.Add(type.Contains("UNIQUEIDENTIFIER") ? ColumnType.Guid
                    : type.Contains("INT") ? ColumnType.Int
                    : ColumnType.NVarChar);
            }
        }

        private static object Convert(object value, ColumnType type)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            switch (type)
            {
                case ColumnType.Guid:
                    return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
                case ColumnType.Int:
                    return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                default:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// T-SQL to SQLite: N'...' literals lose their N, and ISNULL becomes IFNULL; string literals
        /// and -- comments are left as they are.
        /// </summary>
        public static string Translate(string sql)
        {
            var output = new StringBuilder();
            var code = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                if (sql[i] == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    // A comment runs to the end of its line.
                    int endOfLine = sql.IndexOf('\n', i);
                    endOfLine = endOfLine < 0 ? sql.Length : endOfLine;
                    code.Append(sql, i, endOfLine - i);
                    i = endOfLine;
                    continue;
                }
                if (sql[i] != '\'')
                {
                    code.Append(sql[i++]);
                    continue;
                }
                // A literal starts: an N right before it, not ending a longer name, is dropped.
                int last = code.Length - 1;
                if (last >= 0 && (code[last] == 'N' || code[last] == 'n') &&
                    (last == 0 || !(char.IsLetterOrDigit(code[last - 1]) || code[last - 1] == '_')))
                {
                    code.Length = last;
                }
                output.Append(IsNull.Replace(code.ToString(), "IFNULL"));
                code.Clear();
                int end = i + 1;
                while (end < sql.Length && !(sql[end] == '\'' && (end + 1 == sql.Length || sql[end + 1] != '\'')))
                {
                    end += sql[end] == '\'' ? 2 : 1;
                }
                end = Math.Min(end + 1, sql.Length);
                output.Append(sql, i, end - i);
                i = end;
            }
            output.Append(IsNull.Replace(code.ToString(), "IFNULL"));
            return output.ToString();
        }
    }
}
