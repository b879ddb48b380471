/*
 * Holds one purchase order line: the header it belongs to by POHeaderID, line numbers, item,
 * quantity and unit, job, phase and cost code, plus ten generic Detail fields.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_PODetail_T
    {

        public int PODetailID { get; set; }
        public int? POHeaderID { get; set; }
        public int? LineNumber { get; set; }
        public string Item { get; set; }
        public double? Qty { get; set; }
        public string UOM { get; set; }
        public int? POLineNum { get; set; }
        public byte[] upsize_ts { get; set; }
        public string CostCode { get; set; }
        public string Phase { get; set; }
        public string Job { get; set; }
        public DateTime ModDate { get; set; }
        /// <summary>
        /// Detail0 to Detail4 are strings, Detail5 to Detail7 nullable doubles, and Detail8 and
        /// Detail9 non-nullable booleans that default to false.
        /// </summary>
        public string Detail0 { get; set; }
        public string Detail1 { get; set; }
        public string Detail2 { get; set; }
        public string Detail3 { get; set; }
        public string Detail4 { get; set; }
        public double? Detail5 { get; set; }
        public double? Detail6 { get; set; }
        public double? Detail7 { get; set; }
        public bool Detail8 { get; set; }
        public bool Detail9 { get; set; }
    }
}
