/*
 * Holds one named feature with an on/off Enabled flag and a modification date, with no logic.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Features_T {
        public int FeatureID { get; set; }
        public string Feature { get; set; }
        public bool Enabled { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
