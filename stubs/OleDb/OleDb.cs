// Stand-in for System.Data.OleDb with the Microsoft Jet provider, which can't be had off Windows.
// Only the members this program calls. The "Data Source" of the Jet connection string names an
// SQLite file (Microsoft.Data.Sqlite); the Jet SQL the program's own statements use that SQLite
// lacks (CInt, CLng, MID, Now, DateSerial, DatePart, DateDiff, Format, TOP n, ALTER COLUMN, `?`
// parameters, schema tables) is supplied here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        internal SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            string file = "";
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                // Only Data Source is read, and Provider and every other key are ignored; the real
                // OleDbConnection throws when no Provider is named.
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    file = part.Substring(eq + 1).Trim();
            }
            // Jet opens an existing file only, and holds it no longer than the connection.
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
        }

        public ConnectionState State { get { return Inner.State; } }

        public void Open()
        {
            Inner.Open();
            JetFunctions.Register(Inner);
        }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }

        public OleDbTransaction BeginTransaction() { return new OleDbTransaction(Inner.BeginTransaction()); }

        /// <summary>Tables: TABLE_NAME, TABLE_TYPE; Columns: TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, DATA_TYPE.
        /// The restrictions are (catalog, schema, table, type or column).</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] as string : null;
            string last = restrictions != null && restrictions.Length > 3 ? restrictions[3] as string : null;
            DataTable dt = new DataTable(schema == OleDbSchemaGuid.Columns ? "Columns" : "Tables");
            List<string> names = new List<string>();
            using (SqliteCommand cmd = new SqliteCommand("select name from sqlite_master where type='table' and name not like 'sqlite_%' order by name", Inner))
            using (SqliteDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    if (table == null || string.Equals(table, r.GetString(0), StringComparison.OrdinalIgnoreCase))
                        names.Add(r.GetString(0));
            dt.Columns.Add("TABLE_NAME", typeof(string));
            if (schema == OleDbSchemaGuid.Tables)
            {
                dt.Columns.Add("TABLE_TYPE", typeof(string));
                // Only ordinary tables are listed, all as type TABLE; Jet's schema rowset also
                // lists views and system tables under their own types.
                if (last == null || last == "TABLE")
                    foreach (string name in names)
                        dt.Rows.Add(name, "TABLE");
                return dt;
            }
            dt.Columns.Add("COLUMN_NAME", typeof(string));
            dt.Columns.Add("ORDINAL_POSITION", typeof(long));
            // DATA_TYPE holds the SQLite declared type as text here, where OLE DB gives an integer
            // type code in this column.
            dt.Columns.Add("DATA_TYPE", typeof(string));
            foreach (string name in names)
                using (SqliteCommand cmd = new SqliteCommand("select cid, name, type from pragma_table_info($t)", Inner))
                {
                    cmd.Parameters.AddWithValue("$t", name);
                    using (SqliteDataReader r = cmd.ExecuteReader())
                        while (r.Read())
                            if (last == null || string.Equals(last, r.GetString(1), StringComparison.OrdinalIgnoreCase))
                                dt.Rows.Add(name, r.GetString(1), r.GetInt64(0) + 1, r.GetString(2));
                }
            return dt;
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbTransaction : IDisposable
    {
        internal SqliteTransaction Inner;
        internal OleDbTransaction(SqliteTransaction inner) { Inner = inner; }
        public void Commit() { Inner.Commit(); }
        public void Rollback() { Inner.Rollback(); }
        public void Dispose() { Inner.Dispose(); }
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string name, object value)
        {
            OleDbParameter p = new OleDbParameter(name, value);
            Add(p);
            return p;
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction) : this(commandText, connection)
        {
            Transaction = transaction;
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>Jet binds parameters by position: each `?` outside a literal takes the next one.</summary>
        internal SqliteCommand Build()
        {
            string sql = JetSql.Translate(CommandText);
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            int n = 0;
            foreach (char c in sql)
            {
                if (c == '\'') quoted = !quoted;
                if (c == '?' && !quoted) sb.Append("@p" + n++);
                else sb.Append(c);
            }
            SqliteCommand cmd = new SqliteCommand(sb.ToString(), Connection.Inner, Transaction == null ? null : Transaction.Inner);
            for (int i = 0; i < Parameters.Count; i++)
                cmd.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            if (JetSql.IsAlterColumn(CommandText))
                return 0; // SQLite columns take any value: a Jet column type change has nothing to do.
            using (SqliteCommand cmd = Build())
                return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand cmd = Build())
                return cmd.ExecuteScalar();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Build());
        }

        public void Dispose() { }
    }

    /// <summary>Reads the whole result at once, so that a computed column (one with no declared type) gets one
    /// type for every row, as Jet gives it: the kind of its non-NULL values, text where they differ.</summary>
    public sealed class OleDbDataReader : IDisposable
    {
        private readonly string[] names;
        private readonly Type[] types;
        private readonly List<object[]> rows = new List<object[]>();
        private int current = -1;

        internal OleDbDataReader(SqliteCommand cmd)
        {
            using (cmd)
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                names = new string[r.FieldCount];
                types = new Type[r.FieldCount];
                for (int i = 0; i < names.Length; i++)
                    names[i] = r.GetName(i);
                while (r.Read())
                {
                    object[] values = new object[names.Length];
                    r.GetValues(values);
                    rows.Add(values);
                }
                raw.sqlite3_prepare_v2(cmd.Connection.Handle, cmd.CommandText, out sqlite3_stmt stmt);
                using (stmt)
                    for (int i = 0; i < names.Length; i++)
                    {
                        string declared = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                        types[i] = declared != null ? JetSql.ClrType(declared) : ComputedType(i);
                    }
            }
        }

        private Type ComputedType(int i)
        {
            Type type = null;
            foreach (object[] row in rows)
            {
                if (row[i] is DBNull) continue;
                Type kind = row[i] is long ? typeof(int) : row[i].GetType();
                if (type != null && type != kind) return typeof(string);
                type = kind;
            }
            return type ?? typeof(string);
        }

        public int FieldCount { get { return names.Length; } }
        public bool Read() { return ++current < rows.Count; }
        public string GetName(int i) { return names[i]; }
        /// <summary>The Jet type of the column: Date/Time, Long, Integer, Double, OLE Object or Text.</summary>
        public Type GetFieldType(int i) { return types[i]; }
        public object GetValue(int i) { return JetSql.Convert(rows[current][i], types[i]); }
        /// <summary>
        /// Nothing is left to release, since the SQLite reader and command were disposed in the
        /// constructor; a real OleDbDataReader closes itself here.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand command;
        public OleDbDataAdapter(OleDbCommand command) { this.command = command; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            DataTable dt = new DataTable(srcTable);
            // The command's connection must already be open here, whereas DbDataAdapter.Fill opens
            // a closed connection itself and closes it again.
            using (OleDbDataReader r = command.ExecuteReader())
            {
                for (int i = 0; i < r.FieldCount; i++)
                {
                    string name = r.GetName(i);
                    // A join that selects two columns of one name keeps both, as Jet does.
                    while (dt.Columns.Contains(name)) name += "1";
                    dt.Columns.Add(name, r.GetFieldType(i));
                }
                object[] values = new object[r.FieldCount];
                while (r.Read())
                {
                    for (int i = 0; i < values.Length; i++)
                        values[i] = r.GetValue(i);
                    dt.Rows.Add(values);
                }
            }
            // A table of the same name already in the DataSet makes Add throw, where the real Fill
            // adds the rows to that table.
            dataSet.Tables.Add(dt);
            return dt.Rows.Count;
        }
    }

    /// <summary>What Jet SQL has and SQLite lacks.</summary>
    internal static class JetSql
    {
        private static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
        private static readonly Regex AlterColumn = new Regex(@"^\s*alter\s+table\s+\S+\s+alter\s+column\s", RegexOptions.IgnoreCase);

        internal static bool IsAlterColumn(string sql) { return AlterColumn.IsMatch(sql); }

        internal static string Translate(string sql)
        {
            Match m = Top.Match(sql);
            if (m.Success)
                sql = "select " + sql.Substring(m.Length) + " limit " + m.Groups[1].Value;
            return sql;
        }

        internal static Type ClrType(string declared)
        {
            string t = (declared ?? "").ToUpperInvariant();
            if (t == "") return typeof(object);
            if (t.Contains("DATE") || t.Contains("TIME")) return typeof(DateTime);
            if (t.Contains("SMALLINT") || t.Contains("SHORT")) return typeof(short);
            if (t.Contains("INT") || t.Contains("LONG") || t.Contains("COUNTER")) return typeof(int);
            if (t.Contains("DOUBLE") || t.Contains("REAL") || t.Contains("FLOAT") || t.Contains("CURRENCY") || t.Contains("DECIMAL")) return typeof(double);
            if (t.Contains("OLE") || t.Contains("BLOB") || t.Contains("BINARY")) return typeof(byte[]);
            return typeof(string);
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull || type == typeof(object) || type.IsInstanceOfType(value))
                return value ?? DBNull.Value;
            if (type == typeof(DateTime))
                return ToDate(value);
            if (type == typeof(byte[]))
                return value is string s ? Encoding.UTF8.GetBytes(s) : value;
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            try
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return DBNull.Value;
            }
        }

        internal static DateTime ToDate(object value)
        {
            if (value is DateTime d) return d;
            return DateTime.Parse(System.Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The VBA functions of Jet SQL that the program's statements call.</summary>
    internal static class JetFunctions
    {
        internal static void Register(SqliteConnection c)
        {
            c.CreateFunction("cint", (object v) => IsNull(v) ? (object)null : (int)Math.Round(System.Convert.ToDouble(v, CultureInfo.InvariantCulture), MidpointRounding.ToEven));
            c.CreateFunction("clng", (object v) => IsNull(v) ? (object)null : (long)Math.Round(System.Convert.ToDouble(v, CultureInfo.InvariantCulture), MidpointRounding.ToEven));
            // This is registered with three arguments only, so MID(s, start) without a length
            // finds no function, where Jet takes the length as optional.
            c.CreateFunction("mid", (string s, int start, int length) => s == null ? null : Mid(s, start, length));
            c.CreateFunction("now", () => DateTime.Now);
            // Years are taken as they are, so a two-digit year stays in the first century, where
            // Jet maps it into the 1900s or 2000s.
            c.CreateFunction("dateserial", (int y, int m, int d) => new DateTime(y, 1, 1).AddMonths(m - 1).AddDays(d - 1));
            c.CreateFunction("datepart", (string part, object d) => IsNull(d) ? (object)null : DatePart(part, JetSql.ToDate(d)));
            c.CreateFunction("datediff", (string part, object d1, object d2) => IsNull(d1) || IsNull(d2) ? (object)null : DateDiff(part, JetSql.ToDate(d1), JetSql.ToDate(d2)));
            c.CreateFunction("format", (object v, string fmt) => IsNull(v) ? null : Format(v, fmt));
        }

        private static bool IsNull(object v) { return v == null || v is DBNull; }

        private static string Mid(string s, int start, int length)
        {
            if (start > s.Length) return "";
            return s.Substring(start - 1, Math.Min(length, s.Length - start + 1));
        }

        private static int DatePart(string part, DateTime d)
        {
            // Only yyyy, m and d are known here, and in DateDiff below; Jet also takes q, y, w,
            // ww, h, n and s, which throw here.
            switch (part.ToLowerInvariant())
            {
                case "yyyy": return d.Year;
                case "m": return d.Month;
                case "d": return d.Day;
                default: throw new ArgumentException("DatePart: " + part);
            }
        }

        private static long DateDiff(string part, DateTime d1, DateTime d2)
        {
            switch (part.ToLowerInvariant())
            {
                case "yyyy": return d2.Year - d1.Year;
                case "m": return (d2.Year - d1.Year) * 12 + d2.Month - d1.Month;
                case "d": return (long)(d2.Date - d1.Date).TotalDays;
                default: throw new ArgumentException("DateDiff: " + part);
            }
        }

        /// <summary>VBA Format of a date: yyyy, mm/MM month, dd, other characters as they are.</summary>
        private static string Format(object v, string fmt)
        {
            DateTime d;
            // Only dates are formatted: a string that is no date comes back as it is, and a number
            // goes to ToDate, whose parse throws, where Jet's Format would format it.
            if (v is string s && !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return s;
            d = JetSql.ToDate(v);
            return d.ToString(Regex.Replace(fmt, "m+", x => x.Value.ToUpperInvariant()), CultureInfo.InvariantCulture);
        }
    }
}
