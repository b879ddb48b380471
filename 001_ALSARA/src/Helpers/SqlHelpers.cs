/*
 * Builds INSERT, UPDATE, DELETE and SELECT statements for OleDb by reflecting over an object's
 * public fields, and runs them on the connection taken from DatabaseHelpers. Values are written
 * into the SQL text as literals, quoted with inner single quotes doubled when NeedsQuotes says so.
 * Only byte and byte[] fields go in as positional ? parameters, carried in the DbCall. The
 * connection opens on first use and stays open, and the last command stays in _olecmd, until Close
 * is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALSARA.Helpers.Spreads;
using ALSARA.Models.Joins;

namespace ALSARA.Helpers {
	public class SqlHelpers {
		OleDbCommand _olecmd;
		readonly DatabaseHelpers _databaseHelpers;
		readonly OleDbConnection _conn;
		readonly LogsHelpers _logsHelpers;
		readonly ObjectHelpers _objectHelpers;
		readonly StringHelpers _stringHelpers;

		public SqlHelpers(DatabaseHelpers databaseHelpers, ObjectHelpers objectHelpers, StringHelpers stringHelpers, LogsHelpers logsHelpers) {
			_databaseHelpers = databaseHelpers;
			_logsHelpers = logsHelpers;
			_objectHelpers = objectHelpers;
			_stringHelpers = stringHelpers;
			_conn = _databaseHelpers.Connection;
		}

		/// <summary>
		/// Returns false for an empty Sql without touching the database, and true once the
		/// statement has run. Any failure is rethrown as a new Exception with the same message,
		/// after a message box when the text contains UPDATE or INSERT.
		/// </summary>
		public bool NonQuery(DbCall dbCall) {
			var result = false;
			try {
				if (string.IsNullOrEmpty(dbCall.Sql)) { return false; }
				_olecmd = null;
				if (_conn.State == ConnectionState.Closed) {
					_conn.Open();
				}
				_olecmd = new OleDbCommand(dbCall.Sql, _conn);
				_olecmd.Parameters.AddRange(dbCall.Parameters.ToArray());
				_olecmd.ExecuteNonQuery();
				result = true;
			} catch(Exception err) {
				if (!string.IsNullOrEmpty(dbCall.Sql))
					if (dbCall.Sql.Contains("UPDATE") || dbCall.Sql.Contains("INSERT"))
						MessageBox.Show("Error updating records to database. Please check data.");
				throw new Exception(err.Message);
			}
			return result;
		}

		/// <summary>
		/// The reader uses the open connection and the command held in _olecmd, so read it fully
		/// before calling Close.
		/// </summary>
		public OleDbDataReader Query(DbCall dbCall) {
			_olecmd = null;
			if (_conn.State == ConnectionState.Closed) {
				_conn.Open();
			}
			_olecmd = new OleDbCommand(dbCall.Sql, _conn);
			// Copies: a parameter belongs to one command, and UpdateData may run the same DbCall again.
			_olecmd.Parameters.AddRange(dbCall.Parameters.Select(p => (OleDbParameter)((ICloneable)p).Clone()).ToArray());
			return _olecmd.ExecuteReader();
		}

		public void Close() {
			if (_olecmd != null) { _olecmd.Dispose(); }
			if (_conn != null) { _conn.Close(); }
		}

		/// <summary>
		/// Each public field with a non-null value becomes a column, except MODDATE and the id
		/// field, which are matched case-insensitively. Example: Id=5, Name="O'Neil", Qty=3 with id
		/// "ID" gives INSERT INTO T (Name, Qty) VALUES ('O''Neil',3). Columns and values are
		/// appended in the same pass, so they stay paired whatever order GetFields returns.
		/// </summary>
		public DbCall GetInsertQuery(object obj, string table, string id) {
			var result = new DbCall();
			var begin = "INSERT INTO " + table;
			var end = "VALUES";

			var fieldinfo = obj.GetType().GetFields();
			begin += " (";
			end += " (";
			foreach (var f in fieldinfo) {
				if (f.Name.ToUpper() == "MODDATE" || f.Name.ToUpper() == id.ToUpper()) { continue; }
				var val = _objectHelpers.GetObjectFieldValue(obj, f.Name);
				if (val == null) { continue;}
				begin = begin + f.Name + ", ";
				// OleDb binds ? placeholders by position, so Parameters must follow the order of ?
				// in the text, which this single pass keeps.
				if (RequiresParameter(f.FieldType)) {
					end += "?,";
					var param = new OleDbParameter(f.Name, val) { DbType = DbType.Binary };
					result.Parameters.Add(param);
				}else if(NeedsQuotes(val)) {
					end = end + "'" + EscapeQuotes(val.ToString()) + "',";
				} else {
					// InvariantCulture keeps 1.5 from being written as 1,5 under a comma-decimal
					// culture.
					end = end + Convert.ToString(val, CultureInfo.InvariantCulture) + ",";
				}
			}
			// Drops the one trailing comma left by the loop from each list.
			begin = _stringHelpers.TrimEndComma(begin);
			end = _stringHelpers.TrimEndComma(end);
			begin += ")";
			end += ")";
			result.Sql = begin + " " + end;
			return result;
		}

		/// <summary>
		/// SET lists only fields whose value differs from exist by Equals, or every non-null field
		/// when exist is null, and the id field goes into WHERE instead. Example: obj {ID=7,
		/// Name="B", Qty=2} against exist {ID=7, Name="A", Qty=2} gives UPDATE T SET Name='B' WHERE
		/// ID=7.
		/// </summary>
		public DbCall GetUpdateQuery(object obj, object exist, string table, string id) {
			var result = new DbCall();
			var begin = "UPDATE " + table + " SET";
			var end = "WHERE";
			var fieldinfo = obj.GetType().GetFields();
			begin += " ";
			end += " ";
			foreach (var f in fieldinfo) {
				if (f.Name.ToUpper() == "MODDATE") { continue; }
				var val = _objectHelpers.GetObjectFieldValue(obj, f.Name);
				var existVal = exist == null ? null : _objectHelpers.GetObjectFieldValue(exist, f.Name);
				// Null values are skipped, so this builder never sets a column to NULL.
				if (val == null) { continue; }
				if (f.Name.ToUpper() == id.ToUpper()) {
					end = end + id + "=";
					if(NeedsQuotes(val)) {
						end = end + "'" + EscapeQuotes(val.ToString()) + "'";
					} else {
						end = end + Convert.ToString(val, CultureInfo.InvariantCulture);
					}
				} else if(exist == null || !val.Equals(existVal)){
					begin = begin + f.Name + "=";
					if(RequiresParameter(f.FieldType)) {
						begin += "?,";
						var param = new OleDbParameter(f.Name, val) { DbType = DbType.Binary };
						result.Parameters.Add(param);
					}else if(NeedsQuotes(val)) {
						begin = begin + "'" + EscapeQuotes(val.ToString()) + "',";
					} else {
						begin = begin + Convert.ToString(val, CultureInfo.InvariantCulture) + ",";
					}
				}
			}
			begin = _stringHelpers.TrimEndComma(begin);
			end = _stringHelpers.TrimEndComma(end);
			// With no changed field there is nothing to update, and NonQuery skips an empty Sql.
			result.Sql = begin == "UPDATE " + table + " SET" ? "" : begin + " " + end;
			return result;
		}

		/// <summary>
		/// Deletes by the id field alone, quoting its value by the same NeedsQuotes rule as the
		/// other builders.
		/// </summary>
		public DbCall GetDeleteQuery(object obj, string table, string id) {
			var result = new DbCall();
			var delete = "DELETE FROM " + table + " WHERE " + id + " = ";
			var keyValue = _objectHelpers.GetObjectFieldValue(obj, id);
			if(NeedsQuotes(keyValue)) {
				delete = delete + "'" + EscapeQuotes(keyValue.ToString()) + "'";
			} else {
				delete += Convert.ToString(keyValue, CultureInfo.InvariantCulture);
			}
			
			result.Sql = delete;
			return result;
		}

		public DbCall GetSelectQuery(string table) {
			return new DbCall {Sql = "SELECT * FROM " + table};
		}

		public DbCall GetSelectQuery(string table, string where) {
			return new DbCall { Sql = GetSelectQuery(table).Sql + " WHERE " + where };
		}

		/// <summary>
		/// Decides from the value's runtime type name: string, DateTime and bool values are quoted,
		/// while numbers and anything else go in raw. Null gives false.
		/// </summary>
		public bool NeedsQuotes(object obj) {
			var result = false;
			if(obj != null && new[] { "STRING", "DATETIME", "BOOL", "BOOLEAN" }.Contains(obj.GetType().Name.ToUpper())) {
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Checks the declared field type, unlike NeedsQuotes, which checks the value's runtime
		/// type.
		/// </summary>
		bool RequiresParameter(Type fieldType) {
			var result = false;
			if(new[] {typeof(byte), typeof(byte[])}.Contains(fieldType) ) {
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Doubling a single quote is how SQL writes one inside a literal: O'Neil becomes O''Neil.
		/// </summary>
		static string EscapeQuotes(string value) {
			return value == null ? value : value.Replace("'", "''");
		}
	}
}
