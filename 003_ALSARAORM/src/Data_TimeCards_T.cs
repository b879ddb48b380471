/*
 * Represents one time-card punch row and adds the logic that classifies and computes it. PunchType
 * codes drive the read-only flags, which mark rows that carry clock times or count as work, lunch,
 * completed, monetary or other hours. CalculateTimeCardHours derives ClockTime and TotalTime from
 * the date and real-time pairs. ConvertToCalculatedTotals then turns those stored totals into a
 * CalculatedTotals_T split by Level7. Clone and SetFieldValue copy the real times into TimeIn and
 * TimeOut, and fields can be read or written by property name through reflection.
 */
using ALSARA.ORM.Helpers;
using System;
namespace ALSARA.ORM {
    
public class Data_TimeCards_T : ICloneable
{

    public int Counter { get; set; }

    public Nullable<short> ClockID { get; set; }

    public string EmployeeID { get; set; }

    public string PunchType { get; set; }

    public Nullable<System.DateTime> DateIn { get; set; }

    public Nullable<System.DateTime> TimeIn { get; set; }

    public Nullable<System.DateTime> DateOut { get; set; }

    public Nullable<System.DateTime> TimeOut { get; set; }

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

    public Nullable<decimal> OtherDollars { get; set; }

    public Nullable<float> OtherHours { get; set; }

    public Nullable<short> HolidayRate { get; set; }

    public string Notes { get; set; }

    public Nullable<int> ExceptionID { get; set; }

    public Nullable<int> ExceptionCoCounter { get; set; }

    public Nullable<System.DateTime> RealTimeIn { get; set; }

    public Nullable<System.DateTime> RealTimeOut { get; set; }

    public Nullable<int> MatchedTo { get; set; }

    public bool Archived { get; set; }

    public Nullable<decimal> WithHoldings { get; set; }

    public bool ApprovalL1 { get; set; }

    public bool ApprovalL2 { get; set; }

    public Nullable<System.DateTime> CreateDate { get; set; }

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

    public Nullable<System.DateTime> ActualTimeIn { get; set; }

    public Nullable<System.DateTime> ActualTimeOut { get; set; }

    public bool isExport { get; set; }

    public string ExportName { get; set; }

    public Nullable<System.DateTime> ProdPostDate { get; set; }

    public Nullable<int> OrigProdQty { get; set; }

    public string L1ApprovedBy { get; set; }

    public Nullable<System.DateTime> L1ApprovedDate { get; set; }

    public string L2ApprovedBy { get; set; }

    public Nullable<System.DateTime> L2ApprovedDate { get; set; }

    public bool EmployeeActive { get; set; }

    public byte[] upsize_ts { get; set; }

    public string EmpHomeDivision { get; set; }

    public string EmpHomeDept { get; set; }

    public bool isAllocated { get; set; }

    public string EmpHomeDepartment { get; set; }

    public bool WeatherDay { get; set; }

    public bool AvailableToWork { get; set; }

    public bool isLocked { get; set; }

    public string EquipIdle { get; set; }

    public Nullable<int> CostCodeID { get; set; }

    public string InterfaceSubmitStatus { get; set; }

    public string RecordedBy { get; set; }

    public string HomeDivision { get; set; }

    public string TCMatchID { get; set; }

    public Nullable<System.DateTime> TimeStamp { get; set; }

    public string TCOther9 { get; set; }

    public string TCOther8 { get; set; }

    public string ImageID { get; set; }

    public string SignatureID { get; set; }

    public System.DateTime ModDate { get; set; }

    public string LocationID { get; set; }

    public string MobileID { get; set; }

    public string DeviceCode { get; set; }

    public bool IsEdited { get; set; }




    /// <summary>
    /// Virtual navigation to the cost code row. Under the parameterless ALSARAContext it stays null
    /// unless loaded explicitly.
    /// </summary>
    public virtual Data_CostCode_T Data_CostCode_T { get; set; }


    /// <summary>
    /// Builds one moment from the calendar day of DateIn and the hour, minute and second of
    /// RealTimeIn; if either is missing, it uses DateOut with RealTimeOut instead. The in pair wins
    /// when both are complete, milliseconds are dropped, and with neither pair the result is
    /// DateTime.MinValue.
    /// </summary>
    public DateTime PunchTimestamp
    {
        get
        {
            // Combine raw date and real time
            if (DateIn != null && RealTimeIn != null)
                return new DateTime(DateIn.Value.Year, DateIn.Value.Month, DateIn.Value.Day, RealTimeIn.Value.Hour, RealTimeIn.Value.Minute, RealTimeIn.Value.Second);
            else if (DateOut != null && RealTimeOut != null)
                return new DateTime(DateOut.Value.Year, DateOut.Value.Month, DateOut.Value.Day, RealTimeOut.Value.Hour, RealTimeOut.Value.Minute, RealTimeOut.Value.Second);
            else // no date, so default value
                return default(DateTime);
        }
    }

    public bool HasTime
    {
        // True for every PunchType outside I, O, LI, LO, LC, PD, X and A, including null, empty
        // and unlisted codes such as E, C or B. Comparisons are case-sensitive, so "i" counts as
        // having time.
        get { return (PunchType != "I" && PunchType != "O" && PunchType != "LI" && PunchType != "LO" && PunchType != "LC" && 
            PunchType != "PD" && PunchType != "X" && PunchType != "A"); }
    }

    public bool IsWorkHours
    {
        get { return (PunchType == "E" || PunchType == "C" || PunchType == "I" || PunchType == "O"); }
    }

    public bool IsLunchHours
    {
        get { return (PunchType == "LC" || PunchType == "LI" || PunchType == "LO"); }
    }

    public bool IsCompletedPunch
    {
        get { return (PunchType == "E" || PunchType == "C" || PunchType == "LC"); }
    }

    public bool IsMonetary
    {
        // These are three of the codes HasTime excludes, so a monetary row never reports having
        // time.
        get { return (PunchType == "PD" || PunchType == "A" || PunchType == "X"); }
    }

    public bool IsOtherHours
    {
        // B, H, P, S and V; all five also make HasTime true.
        get { return (PunchType == "B" || PunchType == "H" || PunchType == "P" || PunchType == "S" || PunchType == "V"); }
    }

    public void CalculateTimeCardHours()
    {
        // Does nothing unless both dates and both real times are set, leaving ClockTime and
        // TotalTime as they were.
        if (DateIn != null && RealTimeIn != null && DateOut != null && RealTimeOut != null)
        {
            // Calculate total time
            DateTime clockInDate = DateIn.Value;
            DateTime clockOutDate = DateOut.Value;
            // The real times, not TimeIn and TimeOut, supply the times of day.
            DateTime clockInTime = RealTimeIn.Value;
            DateTime clockOutTime = RealTimeOut.Value;

            // A missing Lunch counts as zero hours.
            double dblLunch = Math.Round(Lunch ?? 0, 2);
            // Seconds are zeroed on both ends, so only whole minutes count.
            DateTime dteIN = new DateTime(clockInDate.Year, clockInDate.Month, clockInDate.Day,clockInTime.Hour, clockInTime.Minute, 0);
            // Example: in at 07:59:50 and out at 16:30:20 on the same day become 07:59 and 16:30,
            // a span of 8.5166 hours rounded to 8.52. Because the dates take part, in at 22:00
            // with out at 06:00 the next day gives 8.0.
            float sngClocked = (float)Math.Round((new DateTime(clockOutDate.Year, clockOutDate.Month, clockOutDate.Day, clockOutTime.Hour, clockOutTime.Minute, 0) - dteIN).TotalHours, 2);

            ClockTime = sngClocked;
            // With Lunch 0.5, the example above stores TotalTime 8.02. The subtraction runs in
            // double and is rounded to two places again.
            TotalTime = (float)Math.Round(sngClocked - dblLunch, 2);
        }
    }

    /// <summary>
    /// Moves a lone in punch to the out side, or a lone out punch to the in side. The date, time,
    /// real time and actual time move together, and the side they came from is cleared.
    /// </summary>
    public void ReverseDateTimeInAndOut()
    {
        // Switch In to Out and Out to In
            if (DateIn != null && TimeIn != null) // flip in to out
            {
                // The in side is checked first, so if both sides are set, the in values overwrite
                // the out values and the in side ends up empty. The test uses DateIn and TimeIn,
                // not the real time.
                DateOut = DateIn;
                TimeOut = TimeIn;
                RealTimeOut = RealTimeIn;
                ActualTimeOut = ActualTimeIn;
                DateIn = null;
                TimeIn = null;
                RealTimeIn = null;
                ActualTimeIn = null;
            }
            else if (DateOut != null && TimeOut != null) // flip out to in
            {
                // Reached only when DateIn or TimeIn is missing. If neither side is complete,
                // nothing changes.
                DateIn = DateOut;
                TimeIn = TimeOut;
                RealTimeIn = RealTimeOut;
                ActualTimeIn = ActualTimeOut;
                DateOut = null;
                TimeOut = null;
                RealTimeOut = null;
                ActualTimeOut = null;
            }            
    }

    /// <summary>
    /// Converts the stored totals without recomputing them, so CalculateTimeCardHours must run
    /// first if the in or out values changed.
    /// </summary>
    public CalculatedTotals_T ConvertToCalculatedTotals()
    {
        // Missing values count as zero, and each value is rounded to two places.
        float clockedTime = (float)Math.Round(ClockTime ?? 0, 2);
        float lunchTime = (float)Math.Round(Lunch ?? 0, 2);
        float totalTime = (float)Math.Round(TotalTime ?? 0, 2);
        float otherHours = (float)Math.Round(OtherHours ?? 0, 2);
        // Other hours come out of the worked total only when they are positive and not larger than
        // it. Example: TotalTime 8 with OtherHours 2 gives 6, while OtherHours 9 leaves 8
        // untouched.
        if (otherHours > 0 && totalTime >= otherHours)
            totalTime = totalTime - otherHours;

        // break down totals  (reg, OT, DT, other?
        float regTime = totalTime;
        float OTtime = 0f;
        float DTtime = 0f;

        // Level7 picks the bucket case-insensitively: OVERTIME moves the whole total to OverTime
        // and DOUBLETIME moves it to DoubleTime. Any other or empty value keeps it all as
        // RegularTime, so the total is never split between buckets.
        if (!string.IsNullOrEmpty(Level7))
        {
            switch (Level7.ToUpper())
            {
                case "OVERTIME":
                    regTime = 0;
                    OTtime = totalTime;
                    break;
                case "DOUBLETIME":
                    regTime = 0;
                    DTtime = totalTime;
                    break;
            }
        }

        // Counter is carried over so the result stays linked to this card. TimeIn and TimeOut take
        // the real times, OtherHours takes the rounded value, and ModDate takes the current local
        // time.
        return new CalculatedTotals_T()
        {
            Counter = this.Counter,
            ClockID = this.ClockID,
            EmployeeID = this.EmployeeID,
            PunchType = this.PunchType,
            DateIn = this.DateIn,
            TimeIn = this.RealTimeIn, // use the real time
            DateOut = this.DateOut,
            TimeOut = this.RealTimeOut, // use the real time
            ClockTime = clockedTime,
            Lunch = lunchTime,
            RegularTime = regTime,
            OverTime = OTtime,
            DoubleTime = DTtime,
            TotalTime = totalTime,
            Department = this.Department,
            Job = this.Job,
            Phase = this.Phase,
            CostCode = this.CostCode,
            Units = this.Units,
            Level7 = this.Level7,
            Level8 = this.Level8,
            Level9 = this.Level9,
            OtherDollars = this.OtherDollars,
            OtherHours = otherHours,
            Notes = this.Notes,
            RealTimeIn = this.RealTimeIn,
            RealTimeOut = this.RealTimeOut,
            IsExported = this.IsExported,
            ModDate = DateTime.Now,
            Timestamp = this.TimeStamp
        };
    }

    /// <summary>
    /// Returns a new row holding a chosen subset of fields. Counter is not copied, and fields left
    /// out, such as Archived, PayRate, Signature, upsize_ts and the cost code navigation, keep
    /// their defaults. TimeIn and TimeOut come from the real times, and ModDate is set to now. The
    /// result is typed object, as ICloneable requires, so callers cast it back.
    /// </summary>
    public object Clone()
    {
        return new Data_TimeCards_T()
        {
            ClockID = this.ClockID,
            EmployeeID = this.EmployeeID,
            PunchType = this.PunchType,

            DateIn = this.DateIn,
            TimeIn = this.RealTimeIn, // make sure to set real time
            DateOut = this.DateOut,
            TimeOut = this.RealTimeOut, // make sure to set real time

            ClockTime = this.ClockTime,
            Lunch = this.Lunch,
            TotalTime = this.TotalTime,

            Department = this.Department,
            Job = this.Job,
            Phase = this.Phase,
            CostCode = this.CostCode,
            Units = this.Units,
            Level7 = this.Level7,
            Level8 = this.Level8,
            Level9 = this.Level9,

            TCMatchID = this.TCMatchID,

            TCOther1 = this.TCOther1,
            TCOther2 = this.TCOther2,
            TCOther3 = this.TCOther3,
            TCOther4 = this.TCOther4,
            TCOther5 = this.TCOther5,
            TCOther6 = this.TCOther6,
            TCOther7 = this.TCOther7,

            OtherDollars = this.OtherDollars,
            OtherHours = this.OtherHours,
            Notes = this.Notes,
            RealTimeIn = this.RealTimeIn,
            RealTimeOut = this.RealTimeOut,
            IsExported = this.IsExported,
            ModDate = DateTime.Now,
            TimeStamp = this.TimeStamp,
            ActualTimeIn = this.ActualTimeIn,
            ActualTimeOut = this.ActualTimeOut,

            DeviceCode = this.DeviceCode,
            MobileID = this.MobileID,
            LocationID = this.LocationID,
            SignatureID = this.SignatureID,
            IsEdited = this.IsEdited,
            isExport = this.isExport,

            L1ApprovedBy = this.L1ApprovedBy,
            L1ApprovedDate = this.L1ApprovedDate,
            L2ApprovedBy = this.L2ApprovedBy,
            L2ApprovedDate = this.L2ApprovedDate,
            ApprovalL1 = this.ApprovalL1,
            ApprovalL2 = this.ApprovalL2
            


        };
    }

    /// <summary>
    /// Sets a public property by its exact, case-sensitive name. An unknown name returns without
    /// any change or error.
    /// </summary>
    public void SetFieldValue(string field, object value)
    {
        try
        {
            Type type = typeof(Data_TimeCards_T);

            // Check to see if it even has this field
            System.Reflection.PropertyInfo pi = type.GetProperty(field);
            if (pi == null)
                return;

            // Set value on base type
            pi.SetValue(this, value, null);

            // Also update the matching clock time
            if (field.Contains("RealTime"))
            {
                // Example: setting RealTimeIn also sets TimeIn, and setting RealTimeOut also sets
                // TimeOut. Setting TimeIn alone does not touch RealTimeIn.
                pi = type.GetProperty(field.Replace("Real", ""));
                pi.SetValue(this, value, null);
            }
        }
        catch (Exception ex)
        {
            // A failed set, such as a value of the wrong type, is only written to the console. If
            // the failure happens on the mirrored property, the real-time property has already
            // changed.
            Console.WriteLine(ex.Message);
        }
    }

    public string GetFieldValue(string field)
    {
        // Reads the value through ObjectHelpers.GetObjectFieldValue and returns its ToString text,
        // or an empty string when that value is null. Dates and numbers are formatted in the
        // current culture.
        string sResult = "";


        ObjectHelpers objectHelpers = new ObjectHelpers();
        object value = objectHelpers.GetObjectFieldValue(this, field);

        if (value != null)
            sResult = value.ToString();



        return sResult;
    }

    public bool HasField(string field)
    {
        // Uses the same name lookup as SetFieldValue, so any name that passes here is one
        // SetFieldValue will try to set.
        Type type = typeof(Data_TimeCards_T);
        return type.GetProperty(field) != null;
    }

}
}
