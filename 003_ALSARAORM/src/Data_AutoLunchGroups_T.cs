/*
 * Holds one auto-lunch group record as plain get/set properties with no logic. The class is
 * partial, so other declarations of it may add members. Nullable hours and times use null for no
 * value.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_AutoLunchGroups_T {
        public int AutoLunchGroupID { get; set; }
        public string Name { get; set; }
        public Nullable<float> QualifyingHours { get; set; }
        public Nullable<float> LunchDeduction { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public bool DeductAtTime { get; set; }
        public Nullable<System.DateTime> LunchTime { get; set; }
        public string ALOther1 { get; set; }
        public string ALOther2 { get; set; }
        public Nullable<float> ALOther3 { get; set; }
        public Nullable<float> ALOther4 { get; set; }
        public string ALOther5 { get; set; }
        public string ALOther6 { get; set; }
        public Nullable<int> ALOther7 { get; set; }
        public byte[] upsize_ts { get; set; }
        /// <summary>
        /// ModDate is not nullable, so an instance that never sets it holds DateTime.MinValue.
        /// </summary>
        public System.DateTime ModDate { get; set; }
    }
}
