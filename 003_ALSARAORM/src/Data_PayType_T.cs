/*
 * Holds one pay type with its code, description, Type and ExportAs strings, a DefaultCostCode
 * string and a modification date, with no logic.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_PayType_T {
        public int PayTypeID { get; set; }
        public string PayType { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string ExportAs { get; set; }
        public byte[] upsize_ts { get; set; }
        public string DefaultCostCode { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
