/*
 * Holds one department record as plain get/set properties with no behavior. Only DeptartmentID and
 * ModDate are value types that can't be null. Every other property is a string, a nullable number
 * or date, or a byte array.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Department_T {
        public int DeptartmentID { get; set; }
        public string DepartmentCode { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string DUserName { get; set; }
        public string DComputerName { get; set; }
        public string DeptOther1 { get; set; }
        public string DeptOther2 { get; set; }
        public Nullable<float> DeptOther3 { get; set; }
        public Nullable<float> DeptOther4 { get; set; }
        public string DeptOther5 { get; set; }
        public string DeptOther6 { get; set; }
        public Nullable<int> DeptOther7 { get; set; }
        public byte[] upsize_ts { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
