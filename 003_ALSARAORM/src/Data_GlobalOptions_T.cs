/*
 * Holds one string key and string value pair with an int ID and a modification date.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_GlobalOptions_T {
        public int GlobalID { get; set; }
        public string KeyField { get; set; }
        public string ValueField { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
