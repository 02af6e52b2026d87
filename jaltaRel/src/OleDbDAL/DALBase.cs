/*
 * Generic table access for the OleDbDAL classes. Each subclass passes a table name, a key column
 * and an optional list order, and T's public properties are matched to columns by name. Add and
 * Update first read the table's column set, so only properties that are columns go in, as
 * positional ? parameters in property order. Reads map rows back through DataRowToModel. Lookups,
 * counts and deletes go through Count, FirstModel and Execute, which turn values into parameters
 * with null as DBNull. Every call goes through DbHelperOleDb, so its connection string must be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using jaltaRel.DBUtility;
namespace jaltaRel.OleDbDAL
{
	/// <summary>
	/// 数据访问类的公共部分：一张表、它的主键，以及与列同名的模型属性。
	/// Only the properties that are columns of the table are written; the values go in as parameters.
	/// </summary>
	public abstract class DALBase<T> where T : class, new()
	{
		protected readonly string TableName;
		protected readonly string KeyName;
		/// <summary>
		/// Null means GetList(strWhere) adds no order by.
		/// </summary>
		private readonly string orderBy;

		protected DALBase(string tableName, string keyName, string orderBy)
		{
			TableName = tableName;
			KeyName = keyName;
			this.orderBy = orderBy;
		}

		#region  BasicMethod
		public bool Exists(string key)
		{
			// The key goes in as a parameter. The result is true when at least one row matches.
			return Count(KeyName + "=?", key) > 0;
		}

		public bool Add(T model)
		{
			List<string> cols = new List<string>();
			List<OleDbParameter> parms = new List<OleDbParameter>();
			foreach (KeyValuePair<string, object> col in ColumnValues(model))
			{
				cols.Add(col.Key);
				parms.Add(new OleDbParameter("@" + col.Key, col.Value));
			}
			// For example, columns deviceuid and devicename give insert into
			// BAS_DEVICE(deviceuid,devicename) values (?,?).
			string marks = string.Join(",", cols.ConvertAll(c => "?"));
			string sql = "insert into " + TableName + "(" + string.Join(",", cols) + ") values (" + marks + ")";
			return DbHelperOleDb.ExecuteSql(sql, parms.ToArray()) > 0;
		}

		public bool Update(T model)
		{
			List<string> sets = new List<string>();
			List<OleDbParameter> parms = new List<OleDbParameter>();
			object key = null;
			foreach (KeyValuePair<string, object> col in ColumnValues(model))
			{
				// The key column, compared ignoring case, is left out of the set list and kept for
				// the where clause.
				if (col.Key.Equals(KeyName, StringComparison.OrdinalIgnoreCase))
				{
					key = col.Value;
					continue;
				}
				sets.Add(col.Key + "=?");
				parms.Add(new OleDbParameter("@" + col.Key, col.Value));
			}
			// Added last because OleDb binds by position and the key's ? is the last one in the
			// statement.
			parms.Add(new OleDbParameter("@" + KeyName, key));
			string sql = "update " + TableName + " set " + string.Join(",", sets) + " where " + KeyName + "=?";
			return DbHelperOleDb.ExecuteSql(sql, parms.ToArray()) > 0;
		}

		public bool Delete(string key)
		{
			return DbHelperOleDb.ExecuteSql("delete from " + TableName + " where " + KeyName + "=?", new OleDbParameter("@" + KeyName, key)) > 0;
		}

		/// <summary>keylist: keys separated by commas, each may be quoted.</summary>
		public bool DeleteList(string keylist)
		{
			return DeleteIn(KeyName, keylist);
		}

		protected bool DeleteIn(string column, string keylist)
		{
			// For example, "'a', 'b''c'" gives the keys a and b'c. Each key is trimmed, unquoted
			// and has doubled quotes undone, then passed as a parameter.
			string[] keys = Array.ConvertAll(keylist.Split(','), k => k.Trim().Trim('\'').Replace("''", "'"));
			string marks = string.Join(",", Array.ConvertAll(keys, k => "?"));
			return Execute("delete from " + TableName + " where " + column + " in (" + marks + ")", keys) > 0;
		}

		/// <summary>The row of that key, or null when there is none.</summary>
		public T GetModel(string key)
		{
			return FirstModel(KeyName + "=?", key);
		}

		/// <summary>Maps the columns the row has onto the properties of the same name; DBNull keeps the default.</summary>
		public T DataRowToModel(DataRow row)
		{
			if (row == null)
				return null;
			T model = new T();
			foreach (PropertyInfo p in typeof(T).GetProperties())
			{
				// Skipped: read-only properties, properties with no column, and DBNull values,
				// which leave the model's default.
				if (!p.CanWrite || !row.Table.Columns.Contains(p.Name) || row[p.Name] == DBNull.Value)
					continue;
				object value = row[p.Name];
				Type t = p.PropertyType;
				// string takes ToString, and object and byte[] take the value unconverted. Other
				// types go through Convert.ChangeType, which throws when the value can't be
				// converted.
				if (t == typeof(string))
					value = value.ToString();
				else if (t != typeof(object) && t != typeof(byte[]))
					value = Convert.ChangeType(value, t);
				p.SetValue(model, value, null);
			}
			return model;
		}

		public DataSet GetList(string strWhere)
		{
			string sql = "select * from " + TableName;
			// A null or blank strWhere gives no where clause. Otherwise strWhere is inserted as
			// text.
			if (strWhere != null && strWhere.Trim() != "")
				sql += " where " + strWhere;
			if (orderBy != null)
				sql += " order by " + orderBy;
			return DbHelperOleDb.Query(sql);
		}

		public DataSet GetList(int Top, string strWhere, string filedOrder)
		{
			// A Top of 0 or less lists all rows.
			string sql = "select " + (Top > 0 ? "top " + Top + " " : "") + "* from " + TableName;
			if (strWhere != null && strWhere.Trim() != "")
				sql += " where " + strWhere;
			return DbHelperOleDb.Query(sql + " order by " + filedOrder);
		}
		#endregion  BasicMethod

		protected int Count(string where, params object[] values)
		{
			DataSet ds = DbHelperOleDb.Query("select count(1) from " + TableName + " where " + where, Parameters(values));
			return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
		}

		protected T FirstModel(string where, params object[] values)
		{
			DataSet ds = DbHelperOleDb.Query("select * from " + TableName + " where " + where, Parameters(values));
			// When several rows match, only the first is used. No row gives null.
			return ds.Tables[0].Rows.Count > 0 ? DataRowToModel(ds.Tables[0].Rows[0]) : null;
		}

		protected int Execute(string sql, params object[] values)
		{
			return DbHelperOleDb.ExecuteSql(sql, Parameters(values));
		}

		private static OleDbParameter[] Parameters(object[] values)
		{
			// The ? name is not used for binding; values bind in array order.
			return Array.ConvertAll(values, v => new OleDbParameter("?", v ?? DBNull.Value));
		}

		/// <summary>The model's values for the table's columns; a date not set (before year 100) is NULL.</summary>
		private IEnumerable<KeyValuePair<string, object>> ColumnValues(T model)
		{
			// where 1=0 returns no rows but still gives the table's columns. This is read again on
			// every Add and Update.
			DataColumnCollection columns = DbHelperOleDb.Query("select * from " + TableName + " where 1=0").Tables[0].Columns;
			foreach (PropertyInfo p in typeof(T).GetProperties())
			{
				if (!p.CanRead || !columns.Contains(p.Name))
					continue;
				object value = p.GetValue(model, null);
				// DateTime.MinValue (year 1), and any other year under 100, goes in as NULL.
				if (value is DateTime && ((DateTime)value).Year < 100)
					value = DBNull.Value;
				// A null property value becomes DBNull for the parameter.
				yield return new KeyValuePair<string, object>(p.Name, value ?? DBNull.Value);
			}
		}
	}
}
