/*
 * Converts between objects, JSON text and ADO.NET data structures. DataRow and DataTable values
 * become JSON by turning each row into a dictionary from column name to value, and JSON is read
 * back through a data-contract serializer. Reflection copies values between an object's public
 * fields and same-named columns of a DataRow or IDataReader. Field lookup by name falls back to
 * the name prefixed with an underscore. ConvertToDataTable works on the properties of T instead,
 * building one column per property and one row per list item. The class has no fields, so one
 * instance can serve any number of calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Data.OleDb;
using System.ComponentModel;

namespace ALSARA.Helpers
{
    public class ObjectHelpers
    {
        #region Serialization

        // for DataRow serialize to Json string.
        public string Serialize(DataRow dataRow)
        {

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Dictionary<string, object> row = null;

            // Each column of the row's table becomes one key, in column order; DBNull values are
            // kept as they are, not filtered out.
            row = dataRow.Table.Columns.Cast<DataColumn>().ToDictionary(col => col.ColumnName, col => dataRow[col]);

            return serializer.Serialize(row);
        }

        // for DataTable serialize to Json string.
        public string Serialize(DataTable dt)
        {

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> lt = new List<Dictionary<string, object>>();
            Dictionary<string, object> row = null;
            foreach (DataRow dr in dt.Rows)
            {
                // A new dictionary is built for every row, so the JSON is an array with one object
                // per row in the order of dt.Rows; an empty table gives an empty array.
                row = dt.Columns.Cast<DataColumn>().ToDictionary(col => col.ColumnName, col => dr[col]);
                lt.Add(row);

            }

            return serializer.Serialize(lt);
        }

        // for general object serialize to Json string.
        public static string Serialize(object obj)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Serialize(obj);
        }
        #endregion

        #region Deserialize

        // for general Json string to normal object.
        public static T Deserialize<T>(string jsonString)
        {
            // Null or empty input is replaced by an empty JSON array, which only fits when T is a
            // collection type.
            if (string.IsNullOrEmpty(jsonString)) jsonString = "[]";
            // The text is encoded as UTF-16 bytes for the stream the serializer reads, and the
            // stream is disposed once the object is read.
            using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                var serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(ms);
            }
        }
        #endregion


        public object GetObjectFieldValue(object obj, string field)
        {
            object result = null;
            // Searches public and non-public, static and instance fields of the runtime type, with
            // exact case. For the name "Price" it tries "Price" and then "_Price", and it returns
            // null if neither field exists.
            FieldInfo fieldInfo = obj.GetType().GetField(field, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
            if (fieldInfo != null)
            {
                result = fieldInfo.GetValue(obj);
            }
            else
            {
                fieldInfo = obj.GetType().GetField("_" + field, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
                if (fieldInfo != null)
                {
                    result = fieldInfo.GetValue(obj);
                }
            }
            return result;
        }

        // set obj field value.
        public object SetObjectFieldValue(object obj, string field, object value)
        {
            // Field lookup follows the same two steps as GetObjectFieldValue. If neither field
            // exists, the object is returned unchanged.
            FieldInfo info = obj.GetType().GetField(field, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
            if (info != null)
            {
                if (value is float)
                {
                    info.SetValue(obj, (float)value);
                }
                else
                {
                    info.SetValue(obj, value);
                }
            }
            else
            {
                info = obj.GetType().GetField("_" + field, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null)
                {
                    // SetValue does no conversion, so the value must already be assignable to the
                    // field's type.
                    info.SetValue(obj, value);
                }
            }
            return obj;
        }

        #region convert to DataSet / DataTable / DataRow

        // for DataRow convert to general object.
        public object DataRowToObject(object obj, DataRow dr)
        {
            // The row's indexer throws for an unknown column name, so every public field needs a
            // column of the same name.
            for (int i = 0; i < obj.GetType().GetFields().Count(); i++)
            {
                // A deleted row only exposes its Original version, and reading its current values
                // would throw.
                object value = dr.RowState == DataRowState.Deleted ? dr[obj.GetType().GetFields()[i].Name, DataRowVersion.Original] : dr[obj.GetType().GetFields()[i].Name];
                // skip DBNull
                if (value != null && value != DBNull.Value)
                {
                    // A null or DBNull column leaves the field at the value it already had.
                    obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, value);
                }
            }

            return obj;
        }

        // for general object convert to DataRow.
        public DataRow ObjectToDataRow(object obj, DataTable table)
        {
            // NewRow gives a row with the table's schema that is not yet in table.Rows, so the
            // caller must add it.
            DataRow dr = table.NewRow();
            for (int i = 0; i < obj.GetType().GetFields().Count(); i++)
            {
                object value = GetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name);
                if (value != null && value != DBNull.Value)
                {
                    // A field whose value is null leaves its column at the column's default.
                    dr[obj.GetType().GetFields()[i].Name] = value;
                }
            }
            return dr;
        }

        // for object to DataTable.
        public DataTable ObjectToDataTable(object obj)
        {
            // The columns match the fields that ObjectToDataRow writes, so the two can be used
            // together to build and fill a table.
            DataTable dt = new DataTable();
            for (int i = 0; i < obj.GetType().GetFields().Count(); i++)
            {
                // Only public instance fields become columns, typed by the field type (a nullable
                // one by its underlying type). The returned table has no rows.
                dt.Columns.Add(obj.GetType().GetFields()[i].Name, Nullable.GetUnderlyingType(obj.GetType().GetFields()[i].FieldType) ?? obj.GetType().GetFields()[i].FieldType);
            }
            return dt;
        }
        #endregion

        // for DataReader convert general object.
        public object DataReaderToObject(object obj, IDataReader dr)
        {
            for (int i = 0; i < obj.GetType().GetFields().Count(); i++)
            {
                // Double, float, int and decimal fields get their value by parsing the column's
                // text with the current culture. A column holding "3.5" sets a double field to
                // 3.5, while the same text leaves an int field unchanged because int.TryParse
                // fails.
                if (dr[obj.GetType().GetFields()[i].Name] != null && dr[obj.GetType().GetFields()[i].Name] != DBNull.Value)
                {
                    string value = dr[obj.GetType().GetFields()[i].Name].ToString();
                    if (obj.GetType().GetFields()[i].FieldType == typeof(double))
                    {
                        double v = 0;

                        if (double.TryParse(value, out v))
                        {
                            obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, v);
                        }
                    }
                    else if (obj.GetType().GetFields()[i].FieldType == typeof(float))
                    {
                        float v = 0;

                        if (float.TryParse(value, out v))
                        {
                            obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, v);
                        }
                    }
                    else if (obj.GetType().GetFields()[i].FieldType == typeof(int))
                    {
                        int v = 0;

                        if (int.TryParse(value, out v))
                        {
                            obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, v);
                        }
                    }
                    else if (obj.GetType().GetFields()[i].FieldType == typeof(decimal))
                    {
                        decimal v = 0;

                        if (decimal.TryParse(value, out v))
                        {
                            obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, v);
                        }
                    }
                    else
                    {
                        // Any other field type receives the raw reader value, which must already
                        // match the field type.
                        obj = SetObjectFieldValue(obj, obj.GetType().GetFields()[i].Name, dr[obj.GetType().GetFields()[i].Name]);
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Unlike the reflection methods above, this reads properties of T through TypeDescriptor,
        /// not fields.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection props =
                TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                // A nullable property is typed by its underlying type, so an int? property gives
                // an Int32 column.
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in props)
                {
                    // Null property values are stored as DBNull.Value, the DataTable marker for a
                    // missing value.
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }
                // Rows follow the list's order; an empty list yields a table with columns and no
                // rows.
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
