/*
 * Holds one phase record as plain properties with no logic. It refers to its job by the nullable
 * int Job. Its unit, hour and dollar figures are independent nullable floats, and nothing here
 * computes the Accum values from the others.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Phase_T {
        public int PhaseID { get; set; }
        /// <summary>
        /// A null Job leaves the phase with no job number at all, which is distinct from a Job of
        /// 0.
        /// </summary>
        public Nullable<int> Job { get; set; }
        public string PhaseCode { get; set; }
        public string Description { get; set; }
        public string HomeDivision { get; set; }
        public string PhaseOther1 { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string PUserName { get; set; }
        public string PComputerName { get; set; }
        public string PhaseOther2 { get; set; }
        public Nullable<float> PhaseOther3 { get; set; }
        public Nullable<float> PhaseOther4 { get; set; }
        public string PhaseOther5 { get; set; }
        public string PhaseOther6 { get; set; }
        public Nullable<int> PhaseOther7 { get; set; }
        public Nullable<float> PhaseUnits { get; set; }
        public Nullable<float> PhaseManHours { get; set; }
        public Nullable<float> PhaseDol { get; set; }
        public Nullable<float> AccumPhaseManHrs { get; set; }
        public Nullable<float> AccumPhaseDol { get; set; }
        public byte[] upsize_ts { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
