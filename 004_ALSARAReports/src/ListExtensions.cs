using System.Collections.Generic;
using System.Data;
using ALSARA.Helpers;

namespace ALSARA.Reports
{
    public static class ListExtensions
    {
        /// <summary>
        /// One column per public property of T and one row per item, as ObjectHelpers builds it.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(this List<T> data)
        {
            return ObjectHelpers.ConvertToDataTable(data);
        }
    }
}
