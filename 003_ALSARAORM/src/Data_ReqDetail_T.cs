/*
 * Holds one requisition line with its optional ReqHeaderID, item, quantity, unit, location, job,
 * vendor, cost code and line number. Nullable<int> and Nullable<double> here are the same types as
 * the int? and double? used in the other classes.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_ReqDetail_T
    {

        public int ReqDetailID { get; set; }
        public Nullable<int> ReqHeaderID { get; set; }
        public string Item { get; set; }
        public Nullable<double> Qty { get; set; }
        public string UOM { get; set; }
        public string Location { get; set; }
        public string Job { get; set; }
        public string VendorID { get; set; }
        public string Extra { get; set; }
        public string CostCode { get; set; }
        public Nullable<int> ReqLineNum { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }

    }
}
