/*
 * Holds one amount row keyed by ColumnDataID. It points at other rows only through the nullable
 * ReportID, ColumnID, LaborID, EquipID and SubconID values, and nothing here checks those values.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_ColumnData_T
    {
        public int ColumnDataID { get; set; }
        public Nullable<int> ReportID { get; set; }
        public Nullable<int> ColumnID { get; set; }
        /// <summary>
        /// The amounts are nullable floats, so a value that was never entered (null) stays distinct
        /// from 0.
        /// </summary>
        public Nullable<float> RegAmt { get; set; }
        public Nullable<float> OTAmt { get; set; }
        public Nullable<float> DTAmt { get; set; }
        public Nullable<int> LaborID { get; set; }
        public Nullable<int> EquipID { get; set; }
        public Nullable<int> SubconID { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }
        public Nullable<float> Other0Amt { get; set; }
        public Nullable<float> Other1Amt { get; set; }
        public Nullable<float> Other2Amt { get; set; }
        public Nullable<float> Other3Amt { get; set; }
        public Nullable<float> Other4Amt { get; set; }
        public Nullable<float> Other5Amt { get; set; }
    }
}
