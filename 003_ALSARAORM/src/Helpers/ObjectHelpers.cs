/*
 * Copies values between plain objects and ADO.NET data by matching public field names to column
 * names through reflection. DataRowToObject and DataReaderToObject fill an existing object from a
 * DataRow or an OleDbDataReader and write through SetObjectFieldValue. ObjectToDataTable builds an
 * empty schema, and ObjectToDataRow reads through GetObjectFieldValue to fill one new row of it at
 * a time. ConvertToDataTable differs by reading public properties of T instead of fields and by
 * adding the rows itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
namespace ALSARA.ORM.Helpers
{
    public class ObjectHelpers
    {
        /// <summary>
        /// Looks the name up among public and non-public, instance and static fields, then retries
        /// with "_" prefixed. It returns null when neither exists, so a missing field and a field
        /// holding null look the same. Properties are not searched.
        /// </summary>
        public object GetObjectFieldValue(object obj, string field)
        {
            object output = null;
            FieldInfo fieldInfo = obj.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
            if (fieldInfo != null)
            {
                output = fieldInfo.GetValue(obj);
            }
            else
            {
                FieldInfo underscoreFieldInfo = obj.GetType().GetField("_" + field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
                if (underscoreFieldInfo != null)
                {
                    output = underscoreFieldInfo.GetValue(obj);
                }
            }
            return output;
        }
        /// <summary>
        /// Returns the same obj it was given, which lets callers assign the result back inside a
        /// loop. A name that matches no field, even with the "_" prefix, is ignored without error,
        /// and a value of the wrong type makes FieldInfo.SetValue throw ArgumentException.
        /// </summary>
        public object SetObjectFieldValue(object obj, string field, object value)
        {
            FieldInfo fieldInfo = obj.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
            if (fieldInfo != null)
            {
                if (value is float)
                {
                    fieldInfo.SetValue(obj, (float?)value);
                }
                else
                {
                    fieldInfo.SetValue(obj, value);
                }
            }
            else
            {
                FieldInfo underscoreFieldInfo = obj.GetType().GetField("_" + field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
                if (underscoreFieldInfo != null)
                {
                    underscoreFieldInfo.SetValue(obj, value);
                }
            }
            return obj;
        }
        /// <summary>
        /// Only public fields are visited, and each needs a column of the same name or the DataRow
        /// indexer throws. A deleted row exposes only its original version, so reading its current
        /// version would throw. Null and DBNull values leave the field unchanged.
        /// </summary>
        public object DataRowToObject(object obj, DataRow dr)
        {
            foreach (FieldInfo fi in obj.GetType().GetFields())
            {
                object val = dr.RowState == DataRowState.Deleted ? dr[fi.Name, DataRowVersion.Original] : dr[fi.Name];
                if (val != null && val != DBNull.Value)
                {
                    obj = SetObjectFieldValue(obj, fi.Name, val);
                }
            }
            return obj;
        }
        public DataRow ObjectToDataRow(object obj, DataTable table)
        {
            // NewRow gives the row the table's schema but does not add it to table.Rows; the
            // caller must add it. Fields that are null keep the column's default.
            DataRow dr = table.NewRow();
            foreach (FieldInfo fi in obj.GetType().GetFields())
            {
                object val = GetObjectFieldValue(obj, fi.Name);
                if (val != null && val != DBNull.Value)
                {
                    dr[fi.Name] = val;
                }
            }
            return dr;
        }
        public DataTable ObjectToDataTable(object obj)
        {
            DataTable table = new DataTable();
            foreach (FieldInfo fi in obj.GetType().GetFields())
            {
                // DataColumn cannot hold a Nullable type, so an int? field becomes an int column,
                // which allows DBNull by default.
                table.Columns.Add(fi.Name, Nullable.GetUnderlyingType(fi.FieldType) ?? fi.FieldType);
            }
            // The returned table has columns only and no rows.
            return table;
        }
        public object DataReaderToObject(object obj, OleDbDataReader dr)
        {
            foreach (FieldInfo fi in obj.GetType().GetFields())
            {
                // Null and DBNull columns are skipped, so those fields keep whatever value obj
                // already held.
                if (dr[fi.Name] != null && dr[fi.Name] != DBNull.Value)
                {
                    // Numeric values round-trip through ToString and TryParse in the current
                    // culture. For example, a column holding 12.5 read into a decimal field
                    // becomes 12.5m, while 2.75 read into an int field fails int.TryParse and the
                    // field keeps its old value.
                    string val = dr[fi.Name].ToString();
                    if (fi.FieldType == typeof(double))
                    {
                        double output;
                        if (double.TryParse(val, out output))
                        {
                            obj = SetObjectFieldValue(obj, fi.Name, output);
                        }
                    }
                    else if (fi.FieldType == typeof(float))
                    {
                        float output;
                        if (float.TryParse(val, out output))
                        {
                            obj = SetObjectFieldValue(obj, fi.Name, output);
                        }
                    }
                    else if (fi.FieldType == typeof(float?))
                    {
                        float output;
                        if (float.TryParse(val, out output))
                        {
                            obj = SetObjectFieldValue(obj, fi.Name, output);
                        }
                    }
                    else if (fi.FieldType == typeof(int))
                    {
                        int output;
                        if (int.TryParse(val, out output))
                        {
                            obj = SetObjectFieldValue(obj, fi.Name, output);
                        }
                    }
                    else if (fi.FieldType == typeof(decimal))
                    {
                        decimal output;
                        if (decimal.TryParse(val, out output))
                        {
                            obj = SetObjectFieldValue(obj, fi.Name, output);
                        }
                    }
                    else
                    {
                        // Any other field type takes the raw column value, which must be
                        // assignable to the field or SetValue throws.
                        obj = SetObjectFieldValue(obj, fi.Name, dr[fi.Name]);
                    }
                }
            }
            return obj;
        }
        public static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            // TypeDescriptor returns public properties, so unlike the field-based members this
            // also covers classes built from auto-properties.
            PropertyDescriptorCollection properties =
               TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
