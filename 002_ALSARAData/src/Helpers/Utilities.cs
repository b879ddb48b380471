/*
 * Converts loosely typed values without throwing on unreadable text: the int, float, bool and
 * string helpers fall back to zero or a given default. LINQToDataTable copies a sequence into a
 * DataTable, with one column per public property of the first element and one row per element. It
 * reports any failure in a Windows Forms message box instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ALSARA.Data.Helpers
{
    public static class Utilities
    {

        /// <summary>
        /// Null, empty or non-numeric text gives 0, the same result as a real zero.
        /// </summary>
        public static int IntSafeParse(string text)
        {
            int result = 0;
            int.TryParse(text, out result);
            return result;
        }

        /// <summary>
        /// Converts through ToString, so a boxed 3.5 becomes text that int parsing rejects, giving
        /// 0.
        /// </summary>
        public static Int32 IntSafeParse(object text)
        {
            if (text != null)
            {
                return IntSafeParse(text.ToString());
            }
            return 0;
        }


        public static float FloatSafeParse(string text)
        {
            float result = 0;
            float.TryParse(text, out result);
            return result;
        }

        public static float FloatSafeParse(object text)
        {
            if (text != null)
            {
                return FloatSafeParse(text.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Null gives defaultValue, but non-null text that fails to parse is decided below and
        /// ignores the default: "1" gives true and "yes" gives false.
        /// </summary>
        public static bool BoolSafeParse(object text, bool defaultValue)
        {
            if (text == null)
            {
                return defaultValue;
            }
            bool result = defaultValue;
            if (Boolean.TryParse(text.ToString(), out result))
            {
                return result;
            }
            return new string[] { "TRUE", "1" }.Contains(text.ToString().ToUpper());
        }

        public static string StringSafeToString(object text)
        {
            return Utilities.StringSafeToString(text, "");
        }

        /// <summary>
        /// Empty ToString output is treated like null, while whitespace-only text is returned as
        /// is.
        /// </summary>
        public static string StringSafeToString(object text, string defaultValue)
        {
            if (text == null)
            {
                return defaultValue;
            }
            if (string.IsNullOrEmpty(text.ToString()))
            {
                return defaultValue;
            }
            return text.ToString();
        } 

        public static DataTable LINQToDataTable<T>(IEnumerable<T> varlist)
        {
            DataTable dtReturn = new DataTable();
            try
            {
                // column names 
                PropertyInfo[] oProps = null;

                // A null or empty sequence yields a table with no columns.
                if (varlist == null) return dtReturn;

                foreach (T rec in varlist)
                {
                    // Use reflection to get property names, to create table, Only first time, others will follow 
                    if (oProps == null)
                    {
                        // Columns follow the first element's runtime type. A null element throws
                        // here, and the catch below handles it.
                        oProps = rec.GetType().GetProperties();
                        foreach (PropertyInfo pi in oProps)
                        {
                            Type colType = pi.PropertyType;

                            // DataColumn does not accept Nullable<T>, so an int? property becomes
                            // an int column and its nulls are stored as DBNull.
                            if ((colType.IsGenericType) && (colType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                            {
                                colType = colType.GetGenericArguments()[0];
                            }
                            // Added logic for Nullable Types
                            DataColumn dc = new DataColumn(pi.Name, colType);
                            // Only the first property with a given name gets a column; any later
                            // property with that name writes into the same column.
                            if (!dtReturn.Columns.Contains(pi.Name))
                            {
                                dtReturn.Columns.Add(dc);
                            }
                        }
                    }

                    DataRow dr = dtReturn.NewRow();

                    foreach (PropertyInfo pi in oProps)
                    {
                        dr[pi.Name] = pi.GetValue(rec, null) == null
                                          ? DBNull.Value
                                          : pi.GetValue(rec, null);
                    }

                    dtReturn.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                // The partly built table is returned after the message, so callers receive no
                // exception from the copy.
                MessageBox.Show(ex.Message);
            }
            return dtReturn;
        }
    }


}
