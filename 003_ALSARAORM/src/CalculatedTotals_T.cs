/*
 * Holds one row of calculated hour and dollar totals for an employee punch, with its in and out
 * dates and times, labor breakdown fields and pay amounts. HasTime and IsWorkHours classify the
 * row from PunchType, StandardizeTime rounds the hour fields in place, SyncTimes copies punch
 * times from a time card, and PunchTimestamp builds one moment from the copied date and real time.
 */
using System;

namespace ALSARA.ORM
{
    public class CalculatedTotals_T
    {
        public int TotalsID { get; set; }
        public int Counter { get; set; }

        public short? ClockID { get; set; }
        public string EmployeeID { get; set; }
        public string PunchType { get; set; }

        public DateTime? DateIn { get; set; }
        public DateTime? TimeIn { get; set; }
        public DateTime? DateOut { get; set; }
        public DateTime? TimeOut { get; set; }

        public float? ClockTime { get; set; }
        
        public float? Lunch { get; set; }
        public float? RegularTime { get; set; }
        public float? OverTime { get; set; }
        public float? DoubleTime { get; set; }
        public float? TotalTime { get; set; }
        
        public string Department { get; set; }
        public string Job { get; set; }
        public string Phase { get; set; }
        public string CostCode { get; set; }
        public float? Units { get; set; }

        public string Level7 { get; set; }
        public string Level8 { get; set; }
        public string Level9 { get; set; }

        public decimal? OtherDollars { get; set; }
        public float? OtherHours { get; set; }
        public string Notes { get; set; }

        public DateTime? RoundedTimeIn { get; set; }
        public DateTime? RoundedTimeOut { get; set; }

        public decimal? TotalPayDol { get; set; }
        public decimal? TotalBillDol { get; set; }
        public bool IncreateRateByPercent { get; set; }
        public decimal? IncreateRateAmount { get; set; }
        public decimal? ShiftDifferentialDollars { get; set; }

        public string ExceptionType { get; set; }


        public bool JobProduction { get; set; }
        public bool CostCodeProduction { get; set; }

        public bool IsExported { get; set; }
        public bool IsManualEntry { get; set; }

        public string JobDesc { get; set; }
        public string PhaseDesc { get; set; }
        public string CostCodeDesc { get; set; }
        public DateTime? RealTimeIn { get; set; }
        public DateTime? RealTimeOut { get; set; }
        public string TicketNum { get; set; }
        public DateTime ModDate { get; set; }

        public DateTime? Timestamp { get; set; }


        /// <summary>
        /// False only for punch types I, O, LI, LO, LC, PD, X and A; any other value, null
        /// included, counts as carrying time.
        /// </summary>
        public bool HasTime { get { return this.PunchType != "I" && this.PunchType != "O" && this.PunchType != "LI" && this.PunchType != "LO" && this.PunchType != "LC" && this.PunchType != "PD" && this.PunchType != "X" && this.PunchType != "A"; } }

        public bool IsWorkHours { get { return this.PunchType == "E" || this.PunchType == "C" || this.PunchType == "I" || this.PunchType == "O"; } }


        /// <summary>
        /// Rounds each of the six hour fields to two decimals in place and turns null into 0, so
        /// none of them is null afterwards; for example 7.456 becomes 7.46 and a null Lunch becomes
        /// 0.
        /// </summary>
        public void StandardizeTime()
        {
            this.RegularTime = Convert.ToSingle(Math.Round(this.RegularTime ?? 0, 2));
            this.OverTime = Convert.ToSingle(Math.Round(this.OverTime ?? 0, 2));
            this.DoubleTime = Convert.ToSingle(Math.Round(this.DoubleTime ?? 0, 2));
            this.TotalTime = Convert.ToSingle(Math.Round(this.TotalTime ?? 0, 2));
            this.ClockTime = Convert.ToSingle(Math.Round(this.ClockTime ?? 0, 2));
            this.Lunch = Convert.ToSingle(Math.Round(this.Lunch ?? 0, 2));
        }


        /// <summary>
        /// Copies seven date and time fields from the time card, overwriting values here even with
        /// null; a null card throws on the first read, before any field changes.
        /// </summary>
        public void SyncTimes(Data_TimeCards_T tc)
        {
            RealTimeIn = tc.RealTimeIn;
            RealTimeOut = tc.RealTimeOut;
            TimeIn = tc.TimeIn;
            TimeOut = tc.TimeOut;
            DateIn = tc.DateIn;
            DateOut = tc.DateOut;
            Timestamp = tc.TimeStamp;
        }

        /// <summary>
        /// Joins DateIn's calendar day with RealTimeIn's hour, minute and second; if either is null
        /// it tries DateOut with RealTimeOut the same way, and otherwise returns default DateTime
        /// (MinValue). For example a RealTimeIn of 07:30:15.500 yields DateIn's day at 07:30:15,
        /// dropping milliseconds.
        /// </summary>
        public DateTime PunchTimestamp
        {
            get
            {
                if (this.DateIn.HasValue)
                {
                    if (this.RealTimeIn.HasValue)
                    {
                        return new DateTime(this.DateIn.Value.Year, this.DateIn.Value.Month, this.DateIn.Value.Day, this.RealTimeIn.Value.Hour, this.RealTimeIn.Value.Minute, this.RealTimeIn.Value.Second);
                    }
                }

                if (this.DateOut.HasValue)
                {
                    if (this.RealTimeOut.HasValue)
                    {
                        return new DateTime(this.DateOut.Value.Year, this.DateOut.Value.Month, this.DateOut.Value.Day, this.RealTimeOut.Value.Hour, this.RealTimeOut.Value.Minute, this.RealTimeOut.Value.Second);
                    }
                }

                return new DateTime();

            }
        }
    }
}
