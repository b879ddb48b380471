/*
 * Holds one worker's entry on a daily report: identity, union and pay details, time in and out,
 * absence flags and signature data, with no logic of its own. It links to its report and to a time
 * card only through the nullable ReportID and TimeCardID.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_Labor_T
    {
        public int LaborID { get; set; }
        public Nullable<int> ReportID { get; set; }
        public string Category { get; set; }
        public Nullable<int> Shift { get; set; }
        public string Comment { get; set; }
        public string EmpID { get; set; }
        public bool SSApproved { get; set; }
        public string EmpName { get; set; }
        public string Class { get; set; }
        public string HomeOffice { get; set; }
        public string State { get; set; }
        public string LocalNum { get; set; }
        /// <summary>
        /// Sick, Vacation, Holiday, PTO, Orient and Subt are separate bools. If only one of them
        /// may apply at a time, callers must enforce that rule.
        /// </summary>
        public bool Sick { get; set; }
        public bool Vacation { get; set; }
        public bool Holiday { get; set; }
        public bool PTO { get; set; }
        public bool Orient { get; set; }
        public bool Subt { get; set; }
        public Nullable<float> Travel { get; set; }
        public string Vehicle { get; set; }
        public string WorkType { get; set; }
        public string DayName { get; set; }
        public Nullable<DateTime> LDate { get; set; }
        /// <summary>
        /// TimeIn and TimeOut are nullable DateTimes kept apart from LDate. Nothing here checks
        /// that TimeOut falls after TimeIn or on the same day as LDate.
        /// </summary>
        public Nullable<DateTime> TimeIn { get; set; }
        public Nullable<DateTime> TimeOut { get; set; }
        public Nullable<float> TotalToAll { get; set; }
        public string Territory { get; set; }
        public string PayRateNotes { get; set; }
        public string Equip { get; set; }
        public string Notes { get; set; }
        public string Trade { get; set; }
        public bool isSubmitted { get; set; }
        public Nullable<int> Units { get; set; }
        public string Absence { get; set; }
        public Nullable<int> TimeCardID { get; set; }
        public string Signed { get; set; }
        public string OptAnswer { get; set; }
        public byte[] upsize_ts { get; set; }
        public Nullable<float> PTOamt { get; set; }
        public Nullable<float> HolidayAmt { get; set; }
        public Nullable<float> PerDiem { get; set; }
        public string Department { get; set; }
        public string UnionID { get; set; }
        public string UnionLocal { get; set; }
        public string UnionClass { get; set; }
        public bool isSupSigned { get; set; }
        public Nullable<float> Lunch { get; set; }
        /// <summary>
        /// Signature and SigImage are byte arrays held by reference, and either one may be null.
        /// </summary>
        public byte[] Signature { get; set; }
        public byte[] SigImage { get; set; }
        public DateTime ModDate { get; set; }
        public bool isImported { get; set; }
    }
}
