/*
 * Holds one column row with job, phase and cost-code ids next to text fields for their codes and
 * descriptions. Nothing here keeps the text in step with the ids.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_Columns_T
    {
        public int DailyColumnID { get; set; }
        public Nullable<int> ReportID { get; set; }
        public Nullable<int> JobID { get; set; }
        public string JobCode { get; set; }
        public string JobDesc { get; set; }
        public Nullable<int> PhaseID { get; set; }
        public string PhaseCode { get; set; }
        public string PhaseDesc { get; set; }
        public Nullable<int> CostCodeID { get; set; }
        public string CostCode { get; set; }
        public string CostCodeDesc { get; set; }
        public bool isLabor { get; set; }
        public bool isEquip { get; set; }
        public string ItemNum { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }
    }
}
