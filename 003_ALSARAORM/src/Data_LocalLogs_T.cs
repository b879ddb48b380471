/*
 * Holds one log entry: an int ID, its text Content, an optional creation date and a modification
 * date.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_LocalLogs_T {
        public int LogID { get; set; }
        public string Content { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
