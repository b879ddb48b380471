/*
 * Holds one mobile log entry with its text, IP address and URL as strings, an optional creation
 * date and a modification date.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_MobileLogs_T {
        public int ID { get; set; }
        public string Text { get; set; }
        public string IPAddress { get; set; }
        public string URL { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
