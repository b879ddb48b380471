/*
 * Loads every row of one table into records cloned from a template object and caches them in a
 * list and a lazily built DataTable. It also writes single records or edited DataTable rows back
 * to the database. Queries come from SqlHelpers, and ObjectHelpers converts between rows, readers
 * and records. Refresh clears both caches, so the next ToList or ToDataTable call reloads from the
 * database. For an edited row that already exists, the update query is only built when the
 * incoming ModDate is not older than the stored copy.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ALSARA.Helpers;

namespace ALSARA.Controllers
{
    public abstract class DataObjectControllerBase : IDataObjectController
    {
        #region Public Members

        public string TableName;
        public string PrimaryKey;
        public IDataObjectBase BaseObject;
        private DataTable _table;

        #endregion

        #region Private Members

        private readonly SqlHelpers _sqlHelpers;
        private readonly LogsHelpers _logsHelpers;
        private readonly ObjectHelpers _objectHelpers;
        /// <summary>
        /// Record cache filled by Refresh, and the source rows for MakeDataTable.
        /// </summary>
        private readonly List<DataObjectBase> _data = new List<DataObjectBase>();

        #endregion

        #region Constructor

        protected DataObjectControllerBase(string tableName, string primaryKey, IDataObjectBase baseObject, SqlHelpers sqlHelpers, ObjectHelpers objectHelpers, LogsHelpers logsHelpers)
        {
            _sqlHelpers = sqlHelpers;
            _logsHelpers = logsHelpers;
            _objectHelpers = objectHelpers;
            TableName = tableName;
            PrimaryKey = primaryKey;
            BaseObject = baseObject;
        }

        #endregion

        #region Implementation of IDataObjectController

        /// <summary>
        /// A Modified item is written with an update query that has no database copy to compare
        /// against; any other state inserts it. Refresh then reloads the cache, so the new row is
        /// visible through ToList and ToDataTable.
        /// </summary>
        public void AddItem(DataObjectBase item)
        {
            var query = item.State == DataObjectState.Modified
                            ? _sqlHelpers.GetUpdateQuery(item, null, TableName, PrimaryKey)
                            : _sqlHelpers.GetInsertQuery(item, TableName, PrimaryKey);
            _sqlHelpers.NonQuery(query);
            _sqlHelpers.Close();
            Refresh();
            _sqlHelpers.Close();
        }

        public DataTable ToDataTable()
        {
            // An empty cache reloads here, so a table with no rows queries the database on every
            // call.
            if (_data.Count == 0)
            {
                Refresh();
            }
            // Refresh sets _table to null, so the table is rebuilt after each reload and reused
            // otherwise.
            if (_table == null)
            {
                MakeDataTable();
            }
            return _table;
        }

        public void MakeDataTable()
        {
            // The columns come from the template object, and one row is added per cached record.
            _table = _objectHelpers.ObjectToDataTable(BaseObject);
            _table.TableName = TableName;
            foreach (DataObjectBase data in _data)
            {
                _table.Rows.Add(_objectHelpers.ObjectToDataRow(data, _table));
            }
            // Marks every row Unchanged, so UpdateData(DataRow) ignores rows until they are
            // edited, added or deleted.
            _table.AcceptChanges();
        }

        public List<DataObjectBase> ToList()
        {
            if (_data.Count == 0)
            {
                Refresh();
            }
            return _data;
        }

        public void Refresh()
        {
            _data.Clear();
            // Dropping the table makes ToDataTable rebuild it from the fresh records.
            _table = null;
            DbCall query = _sqlHelpers.GetSelectQuery(TableName);
            IDataReader reader = _sqlHelpers.Query(query);
            while (reader.Read())
            {
                // Each row is read into a fresh clone of the template, so the records do not share
                // the template instance; a null result is left out of the cache.
                var obj = (DataObjectBase)_objectHelpers.DataReaderToObject(BaseObject.Clone(), reader);
                if (obj != null)
                    _data.Add(obj);
            }
            _sqlHelpers.Close();
        }

        public void UpdateData(DataTable dt)
        {
            // Each row is handled on its own, with Unchanged rows skipped. The table is then
            // emptied and the cache reloaded, so the caller's rows are not reused after the write.
            foreach (DataRow row in dt.Rows)
            {
                UpdateData(row);
            }
            dt.Clear();
            Refresh();
        }

        public void UpdateData(DataRow row)
        {
            // Rows left Unchanged by AcceptChanges need no database work.
            if (row.RowState != DataRowState.Unchanged)
            {
                // Convert to object for easier manipulation
                var obj = (DataObjectBase)_objectHelpers.DataRowToObject(BaseObject.Clone(), row);
                // Get database copy of data to check against
                DbCall query;
                // A deleted row needs only a delete query, with no check of the stored copy.
                if (row.RowState == DataRowState.Deleted)
                {
                    query = _sqlHelpers.GetDeleteQuery(obj, TableName, PrimaryKey);
                }
                else
                {
                    // Looks up the stored copy by primary key through an OleDb positional
                    // parameter.
                    query = _sqlHelpers.GetSelectQuery(TableName, PrimaryKey + "=?");
                    query.Parameters.Add(new OleDbParameter(PrimaryKey, _objectHelpers.GetObjectFieldValue(obj, PrimaryKey)));
                    IDataReader reader = _sqlHelpers.Query(query);
                    // No stored row means the record is new, so it gets an insert query in the
                    // else branch.
                    if (((System.Data.Common.DbDataReader)reader).HasRows)
                    {
                        while (reader.Read())
                        {
                            // Compares modification dates. For example, stored 10:00 against
                            // incoming 10:05 builds an update, while stored 10:10 against incoming
                            // 10:05 shows the message and logs it together with the lookup query's
                            // SQL.
                            var dbCopy = (DataObjectBase)_objectHelpers.DataReaderToObject(BaseObject.Clone(), reader);
                            // Test if the database copy is not newer than the incoming object
                            if (dbCopy.ModDate <= obj.ModDate)
                            {
                                query = _sqlHelpers.GetUpdateQuery(obj, dbCopy, TableName, PrimaryKey);
                            }
                            else
                            {
                                MessageBox.Show(
                                    "Record has been modified since last database update, so update has been skipped. Check the data.");
                                _logsHelpers.WriteToLog(
                                    "Record has been modified since last database update, so update has been skipped. Check the data.");
                                _logsHelpers.WriteToLog(query.Sql);
                            }
                        }
                    }
                    else
                    {
                        query = _sqlHelpers.GetInsertQuery(obj, TableName, PrimaryKey);
                    }

                }
                _sqlHelpers.NonQuery(query);
            }
            _sqlHelpers.Close();
        }

        /// <summary>
        /// Rebuilds the DataTable from the cached records, so changes made to list objects appear
        /// in the table as Unchanged rows.
        /// </summary>
        public void UpdateDataFromList()
        {
            MakeDataTable();
        }

        public string GetTableName()
        {
            return TableName;
        }

        #endregion
    }
}
