/*
 * Holds a copy of a time-card row keyed by its own TimeCardDeletedID, and fills that copy from a
 * Data_TimeCards_T through ImportTimeCard. The import takes every property of this class except
 * TimeCardDeletedID and ModDate straight from tc. It then stamps ModDate from the local clock, so
 * the stored ModDate records when the copy was made, not when the source last changed. Counter
 * carries the source's value over, which gives a way to match the copy with its source.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_TimeCardsDeleted_T
    {
        /// <summary>
        /// ImportTimeCard leaves TimeCardDeletedID alone, so a fresh instance keeps 0 unless the
        /// caller sets it.
        /// </summary>
        public int TimeCardDeletedID { get; set; }
        public Nullable<int> Counter { get; set; }
        public Nullable<short> ClockID { get; set; }
        public string EmployeeID { get; set; }
        public string PunchType { get; set; }
        /// <summary>
        /// DateIn, TimeIn, DateOut and TimeOut are four separate nullable values. RealTimeIn,
        /// RealTimeOut, ActualTimeIn and ActualTimeOut form further separate pairs, and the import
        /// copies each one as it is without reconciling them.
        /// </summary>
        public Nullable<DateTime> DateIn { get; set; }
        public Nullable<DateTime> TimeIn { get; set; }
        public Nullable<DateTime> DateOut { get; set; }
        public Nullable<DateTime> TimeOut { get; set; }
        public Nullable<float> ClockTime { get; set; }
        public Nullable<float> Lunch { get; set; }
        public Nullable<float> TotalTime { get; set; }
        public bool IsAutoLunch { get; set; }
        public bool SkipAutoLunch { get; set; }
        public string Department { get; set; }
        public string Job { get; set; }
        public string Phase { get; set; }
        public string CostCode { get; set; }
        public Nullable<float> Units { get; set; }
        public string Level7 { get; set; }
        public string Level8 { get; set; }
        public string Level9 { get; set; }
        /// <summary>
        /// OtherDollars, WithHoldings, PayRate and BillRate are nullable decimals, which hold
        /// base-ten fractions such as 0.10 exactly. ClockTime, Lunch, TotalTime and OtherHours are
        /// nullable floats, which round such fractions.
        /// </summary>
        public Nullable<decimal> OtherDollars { get; set; }
        public Nullable<float> OtherHours { get; set; }
        public Nullable<short> HolidayRate { get; set; }
        public string Notes { get; set; }
        public Nullable<int> ExceptionID { get; set; }
        public Nullable<int> ExceptionCoCounter { get; set; }
        public Nullable<DateTime> RealTimeIn { get; set; }
        public Nullable<DateTime> RealTimeOut { get; set; }
        public Nullable<int> MatchedTo { get; set; }
        public bool Archived { get; set; }
        public Nullable<decimal> WithHoldings { get; set; }
        public bool ApprovalL1 { get; set; }
        public bool ApprovalL2 { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public string TCOther1 { get; set; }
        public string TCOther2 { get; set; }
        public Nullable<float> TCOther3 { get; set; }
        public Nullable<float> TCOther4 { get; set; }
        public string TCOther5 { get; set; }
        public string TCOther6 { get; set; }
        public Nullable<int> TCOther7 { get; set; }
        public Nullable<decimal> PayRate { get; set; }
        public Nullable<decimal> BillRate { get; set; }
        public bool JobProduction { get; set; }
        public bool PhaseProduction { get; set; }
        public bool CostCodeProduction { get; set; }
        public string ExceptionType { get; set; }
        public bool IsExported { get; set; }
        public bool IsManualEntry { get; set; }
        public bool IsAccrued { get; set; }
        public byte[] Signature { get; set; }
        public string TicketNum { get; set; }
        public Nullable<int> JobSchedID { get; set; }
        public Nullable<int> JobPremiumPolicyID { get; set; }
        public Nullable<int> EmpScheduleID { get; set; }
        public Nullable<DateTime> ActualTimeIn { get; set; }
        public Nullable<DateTime> ActualTimeOut { get; set; }
        public bool isExport { get; set; }
        public string ExportName { get; set; }
        public Nullable<DateTime> ProdPostDate { get; set; }
        public Nullable<int> OrigProdQty { get; set; }
        public string L1ApprovedBy { get; set; }
        public Nullable<DateTime> L1ApprovedDate { get; set; }
        public string L2ApprovedBy { get; set; }
        public Nullable<DateTime> L2ApprovedDate { get; set; }
        public bool EmployeeActive { get; set; }
        public string EmpHomeDivision { get; set; }
        /// <summary>
        /// EmpHomeDept and EmpHomeDepartment are two separate strings, and the import copies both,
        /// so they can differ.
        /// </summary>
        public string EmpHomeDept { get; set; }
        public bool isAllocated { get; set; }
        public string EmpHomeDepartment { get; set; }
        public bool WeatherDay { get; set; }
        public bool AvailableToWork { get; set; }
        public DateTime ModDate { get; set; }

        /// <summary>
        /// Copies tc into this instance one property at a time, overwriting every earlier value
        /// here except the key. tc must not be null: the first read of tc.Counter would throw
        /// NullReferenceException before anything here changes. No value is checked or converted,
        /// so nulls and odd dates pass straight through.
        /// </summary>
        public void ImportTimeCard(Data_TimeCards_T tc)
        {
            Counter = tc.Counter;
            ClockID = tc.ClockID;
            EmployeeID = tc.EmployeeID;
            PunchType = tc.PunchType;
            DateIn = tc.DateIn;
            TimeIn = tc.TimeIn;
            DateOut = tc.DateOut;
            TimeOut = tc.TimeOut;
            ClockTime = tc.ClockTime;
            Lunch = tc.Lunch;
            TotalTime = tc.TotalTime;
            IsAutoLunch = tc.IsAutoLunch;
            SkipAutoLunch = tc.SkipAutoLunch;
            Department = tc.Department;
            Job = tc.Job;
            Phase = tc.Phase;
            CostCode = tc.CostCode;
            Units = tc.Units;
            Level7 = tc.Level7;
            Level8 = tc.Level8;
            Level9 = tc.Level9;
            OtherDollars = tc.OtherDollars;
            OtherHours = tc.OtherHours;
            HolidayRate = tc.HolidayRate;
            Notes = tc.Notes;
            ExceptionID = tc.ExceptionID;
            ExceptionCoCounter = tc.ExceptionCoCounter;
            RealTimeIn = tc.RealTimeIn;
            RealTimeOut = tc.RealTimeOut;
            MatchedTo = tc.MatchedTo;
            Archived = tc.Archived;
            WithHoldings = tc.WithHoldings;
            ApprovalL1 = tc.ApprovalL1;
            ApprovalL2 = tc.ApprovalL2;
            CreateDate = tc.CreateDate;
            TCOther1 = tc.TCOther1;
            TCOther2 = tc.TCOther2;
            TCOther3 = tc.TCOther3;
            TCOther4 = tc.TCOther4;
            TCOther5 = tc.TCOther5;
            TCOther6 = tc.TCOther6;
            TCOther7 = tc.TCOther7;
            PayRate = tc.PayRate;
            BillRate = tc.BillRate;
            JobProduction = tc.JobProduction;
            PhaseProduction = tc.PhaseProduction;
            CostCodeProduction = tc.CostCodeProduction;
            ExceptionType = tc.ExceptionType;
            IsExported = tc.IsExported;
            IsManualEntry = tc.IsManualEntry;
            IsAccrued = tc.IsAccrued;
            // Signature is a byte array, so this assignment makes both objects share the same
            // array. Writing into its bytes through either object shows in the other, but
            // assigning a new array to one does not affect the other.
            Signature = tc.Signature;
            TicketNum = tc.TicketNum;
            JobSchedID = tc.JobSchedID;
            JobPremiumPolicyID = tc.JobPremiumPolicyID;
            EmpScheduleID = tc.EmpScheduleID;
            ActualTimeIn = tc.ActualTimeIn;
            ActualTimeOut = tc.ActualTimeOut;
            // isExport and IsExported are distinct properties that differ only in letter case, and
            // both are copied.
            isExport = tc.isExport;
            ExportName = tc.ExportName;
            ProdPostDate = tc.ProdPostDate;
            OrigProdQty = tc.OrigProdQty;
            L1ApprovedBy = tc.L1ApprovedBy;
            L1ApprovedDate = tc.L1ApprovedDate;
            L2ApprovedBy = tc.L2ApprovedBy;
            L2ApprovedDate = tc.L2ApprovedDate;
            EmployeeActive = tc.EmployeeActive;
            EmpHomeDivision = tc.EmpHomeDivision;
            EmpHomeDept = tc.EmpHomeDept;
            isAllocated = tc.isAllocated;
            EmpHomeDepartment = tc.EmpHomeDepartment;
            WeatherDay = tc.WeatherDay;
            AvailableToWork = tc.AvailableToWork;

            // ModDate is set from DateTime.Now instead of being copied, so it holds local time.
            // For example, an import run at 14:05 stores 14:05 local whatever ModDate tc had. No
            // earlier line touches ModDate, so placing this line before or after the copies gives
            // the same result.
            ModDate = DateTime.Now;
        }
    }
}
