/*
 * Holds one division row: code, description, creation details, spare fields of mixed types and
 * ModDate, with no behaviour of its own.
 */
using System;
namespace ALSARA.ORM
{
    public class Data_Division_T
    {
        public int DivisionID { get; set; }
        public String DivisionCode { get; set; }
        public String Description { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public String DiUserName { get; set; }
        public String DiComputerName { get; set; }
        public String DIOther1 { get; set; }
        public String DIOther2 { get; set; }
        /// <summary>
        /// DIOther3 and DIOther4 are nullable floats and DIOther7 is a nullable int, so a fraction
        /// stored in one of the first two loses its fractional part if moved into DIOther7.
        /// </summary>
        public Nullable<float> DIOther3 { get; set; }
        public Nullable<float> DIOther4 { get; set; }
        public String DIOther5 { get; set; }
        public String DIOther6 { get; set; }
        public Nullable<int> DIOther7 { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }
    }
}
