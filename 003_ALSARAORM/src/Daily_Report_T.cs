/*
 * Holds the header row of one daily report: date, supervisor, project and job ids, weather for two
 * shifts, section flags, lock state, signature and spare fields. The other Daily_* classes carry
 * their own ReportID values, and this class keeps no list of them.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_Report_T
    {
        public int ReportID { get; set; }
        public Nullable<DateTime> ReportDate { get; set; }
        public string SupervisorID { get; set; }
        public Nullable<int> ProjectID { get; set; }
        /// <summary>
        /// Temperatures are stored as strings, so any numeric comparison must parse them first and
        /// may run into empty or non-numeric text.
        /// </summary>
        public string Shift1LowTemp { get; set; }
        public string Shift1HighTemp { get; set; }
        public string Shift1Weather { get; set; }
        public string Shift2LowTemp { get; set; }
        public string Shift2HiTemp { get; set; }
        public string Shift2Weather { get; set; }
        public string ExtraInfo { get; set; }
        public bool isUseJob { get; set; }
        public bool isUsePhase { get; set; }
        public bool isUseCostCode { get; set; }
        public Nullable<int> JobID { get; set; }
        public string EquipListDesc { get; set; }
        /// <summary>
        /// Each is...None flag stands alone, and nothing here sets or clears it based on stored
        /// rows, so a flag and the rows it describes can disagree.
        /// </summary>
        public bool isSubConNone { get; set; }
        public bool isWorkNone { get; set; }
        public bool isWeatherNone { get; set; }
        public bool isImpactsNone { get; set; }
        public bool isExtraWorkNone { get; set; }
        public bool isSubmittalsNone { get; set; }
        public bool isMeetingsNone { get; set; }
        public bool isInspectionsNone { get; set; }
        public string EmpListDesc { get; set; }
        public string SubListDesc { get; set; }
        public byte[] upsize_ts { get; set; }
        public bool isWeatherDay { get; set; }
        public bool isLaborNone { get; set; }
        public bool isEquipNone { get; set; }
        public bool isQuantNone { get; set; }
        public bool isMaterialNone { get; set; }
        public bool isNotesNone { get; set; }
        public bool isJobInfoNone { get; set; }
        /// <summary>
        /// isLocked and LockName are independent, and nothing here sets one from the other.
        /// </summary>
        public bool isLocked { get; set; }
        public string LockName { get; set; }
        public string Department { get; set; }
        public string Signature { get; set; }
        public byte[] SigImage { get; set; }
        public DateTime ModDate { get; set; }

        /// <summary>
        /// Bool0 to Bool4 and Text0 to Text9 are spare fields with no meaning fixed by this class.
        /// </summary>
        public bool Bool0 { get; set; }
        public bool Bool1 { get; set; }
        public bool Bool2 { get; set; }
        public bool Bool3 { get; set; }
        public bool Bool4 { get; set; }
        public string Text0 { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public string Text3 { get; set; }
        public string Text4 { get; set; }
        public string Text5 { get; set; }
        public string Text6 { get; set; }
        public string Text7 { get; set; }
        public string Text8 { get; set; }
        public string Text9 { get; set; }
    }
}
