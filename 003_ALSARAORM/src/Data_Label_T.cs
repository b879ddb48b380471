/*
 * Holds one label entry that pairs a Label string with ViewAs and ViewAsPlural strings, plus an
 * IsEnabled flag and a modification date, with no logic.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Label_T {
        public int LabelID { get; set; }
        public string Label { get; set; }
        public string ViewAs { get; set; }
        public bool IsEnabled { get; set; }
        public string ViewAsPlural { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
