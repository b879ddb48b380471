/*
 * Holds one cost-code record as plain properties, plus a collection of related Data_TimeCards_T
 * objects that the constructor seeds empty. The unit, hour and dollar totals are separate nullable
 * floats, and no code here computes or links them.
 */
namespace ALSARA.ORM
{
    using System;
    using System.Collections.Generic;
    
    public partial class Data_CostCode_T {
        /// <summary>
        /// Starting with an empty HashSet lets callers add to the collection on a new instance
        /// without a null check. It stays non-null unless the setter later assigns null.
        /// </summary>
        public Data_CostCode_T()
        {
            this.Data_TimeCards_T = new HashSet<Data_TimeCards_T>();
        }
    
        public int CostCodeID { get; set; }
        public Nullable<int> Job { get; set; }
        public Nullable<int> PhaseID { get; set; }
        public string CostCode { get; set; }
        public string Description { get; set; }
        public string HomeDivision { get; set; }
        public string CCOther1 { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string CUserName { get; set; }
        public string CComputerName { get; set; }
        public Nullable<float> CCUnits { get; set; }
        public Nullable<float> CCManHours { get; set; }
        public string CCOther2 { get; set; }
        public Nullable<float> CCOther3 { get; set; }
        public Nullable<float> CCOther4 { get; set; }
        public string CCOther5 { get; set; }
        public string CCOther6 { get; set; }
        public Nullable<int> CCOther7 { get; set; }
        public Nullable<float> CCManHrs { get; set; }
        public Nullable<float> CCDol { get; set; }
        public Nullable<float> AccumCCManHrs { get; set; }
        public Nullable<float> AccumCCDol { get; set; }
        public Nullable<float> AccumCCUnits { get; set; }
        public string UnitOfMeasure { get; set; }
        public byte[] upsize_ts { get; set; }
        /// <summary>
        /// Active is a plain bool, so a new instance starts as false until it is set.
        /// </summary>
        public bool Active { get; set; }
        public System.DateTime ModDate { get; set; }
        public string CCOther8 { get; set; }
        public string CCOther9 { get; set; }
    
        /// <summary>
        /// The property is virtual, so a subclass may override it.
        /// </summary>
        public virtual ICollection<Data_TimeCards_T> Data_TimeCards_T { get; set; }
    }
}
