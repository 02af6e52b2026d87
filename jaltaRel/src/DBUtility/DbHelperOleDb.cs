/*
 * Runs SQL against a Jet database through OLE DB. One static connection string, set by SetConStr,
 * is shared by every call except the schema readers that take a file path. Each call opens and
 * disposes its own connection. ExecuteSql, ExecuteSqlTran and Query let errors reach the caller,
 * while TestConnect, QueryUseDataReader and the schema readers catch them and give false or null.
 * SetConStr has to run before the other calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace jaltaRel.DBUtility
{
    /// <summary>
    /// Access to the one database file the program works on. The program moves it between the working
    /// file, import files and export files with SetConStr, so each call opens its own connection.
    /// </summary>
    public static class DbHelperOleDb
    {
        /// <summary>
        /// Empty until SetConStr runs. Until then every call that uses it fails to open, so
        /// TestConnect gives false.
        /// </summary>
        private static string connectionString = "";

        private static string JetConStr(string dbFilePath)
        {
            // For example, d.mdb gives Provider=Microsoft.Jet.OLEDB.4.0;Data Source=d.mdb; and the
            // path is put in as given.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFilePath + ";";
        }

        public static void SetConStr(string dbFilePath)
        {
            connectionString = JetConStr(dbFilePath);
        }

        public static void SetConStr(string dbFilePath, string userID, string password)
        {
            // Appends the user and database password keys after the same provider and source part.
            connectionString = JetConStr(dbFilePath) + "User ID=" + userID + ";Jet OLEDB:Database Password=" + password + ";";
        }

        public static bool TestConnect()
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    // Any failure to open, such as a missing file or a wrong password, lands in
                    // the catch and gives false.
                    connection.Open();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Runs one statement; returns the rows affected.</summary>
        public static int ExecuteSql(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
            {
                // OleDb binds parameters by position, not by name, so cmdParms must follow the
                // order of the ? marks in SQLString.
                cmd.Parameters.AddRange(cmdParms);
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs the statements in one transaction: when one fails, none stays.</summary>
        public static void ExecuteSqlTran(ArrayList SQLStringList)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                using (OleDbTransaction tx = connection.BeginTransaction())
                {
                    try
                    {
                        // Each entry is turned into text with ToString. An empty list just commits
                        // an empty transaction.
                        foreach (object sql in SQLStringList)
                        {
                            using (OleDbCommand cmd = new OleDbCommand(sql.ToString(), connection, tx))
                                cmd.ExecuteNonQuery();
                        }
                        tx.Commit();
                    }
                    catch
                    {
                        // Rollback undoes the statements already run in this transaction, then the
                        // same exception goes on to the caller.
                        tx.Rollback();
                        throw;
                    }
                }
            }
        }

        public static DataSet Query(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
            {
                cmd.Parameters.AddRange(cmdParms);
                connection.Open();
                DataSet ds = new DataSet();
                // The single result table is named ds; callers read it as Tables[0].
                new OleDbDataAdapter(cmd).Fill(ds, "ds");
                return ds;
            }
        }

        /// <summary>The rows read one by one (OLE Object columns as byte[]); null when the query fails.</summary>
        public static DataTable QueryUseDataReader(string SQLString)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
                {
                    connection.Open();
                    DataTable dt = new DataTable();
                    using (OleDbDataReader reader = cmd.ExecuteReader())
                    {
                        // Columns take the reader's names and .NET types, so an OLE Object column
                        // becomes a byte[] column.
                        for (int i = 0; i < reader.FieldCount; i++)
                            dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        while (reader.Read())
                        {
                            DataRow row = dt.NewRow();
                            for (int i = 0; i < reader.FieldCount; i++)
                                row[i] = reader.GetValue(i);
                            dt.Rows.Add(row);
                        }
                    }
                    return dt;
                }
            }
            catch
            {
                // Any error, from opening to reading, gives null instead of an exception.
                return null;
            }
        }

        /// <summary>The tables of the current file (TABLE_NAME).</summary>
        public static DataTable GetAllTable()
        {
            // The fourth restriction is TABLE_TYPE, so only user tables come back, not views or
            // system tables.
            return GetSchema(connectionString, OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
        }

        /// <summary>The tables of the given file (TABLE_NAME); null when it can't be read.</summary>
        public static DataTable GetAllTable(string dbFilePath)
        {
            return GetSchema(JetConStr(dbFilePath), OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
        }

        /// <summary>The columns of a table of the given file (COLUMN_NAME); null when it can't be read.</summary>
        public static DataTable GetAllCol(string dbFilePath, string tableName)
        {
            // The third restriction is TABLE_NAME, so only that table's columns are returned.
            return GetSchema(JetConStr(dbFilePath), OleDbSchemaGuid.Columns, new object[] { null, null, tableName, null });
        }

        private static DataTable GetSchema(string conStr, Guid schema, object[] restrictions)
        {
            try
            {
                using (OleDbConnection connection = new OleDbConnection(conStr))
                {
                    connection.Open();
                    // The schema table is filled before the connection is disposed, so it stays
                    // usable afterwards.
                    return connection.GetOleDbSchemaTable(schema, restrictions);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
