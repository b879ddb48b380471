/*
 * Holds one premium policy's settings as plain properties with no logic. It has on/off flags for
 * the daily, weekly, bi-weekly, Saturday, Sunday, minimum and consecutive-day rules, each beside
 * nullable thresholds, plus counting and substitution options. Nothing in the class checks that a
 * flag and its values agree, so an enabled policy may still have null thresholds.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_PremiumPolicy_T {
        public int PremiumPolicyID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool UseScheduleForOT { get; set; }
        /// <summary>
        /// DailyPolicy is a plain bool, so a new instance starts with every bool flag off, and the
        /// matching nullable hour fields start as null.
        /// </summary>
        public bool DailyPolicy { get; set; }
        public Nullable<float> DailyOTHours { get; set; }
        public Nullable<float> DailyDTHours { get; set; }
        public bool WeeklyPolicy { get; set; }
        public Nullable<float> WeeklyOTHours { get; set; }
        public Nullable<float> WeeklyDTHours { get; set; }
        public bool BiWeeklyPolicy { get; set; }
        /// <summary>
        /// Bi-weekly thresholds are nullable int rather than float, so a value such as 80.5 hours
        /// can't be held. Daily and weekly thresholds are float and can hold it.
        /// </summary>
        public Nullable<int> BiWeeklyOTHours { get; set; }
        public Nullable<int> BiWeeklyDTHours { get; set; }
        public bool SaturdayPolicy { get; set; }
        /// <summary>
        /// The Saturday and Sunday DefaultType fields are nullable int, while the Type fields are
        /// nullable short. Assigning a DefaultType into a Type therefore needs an explicit cast.
        /// </summary>
        public Nullable<int> SaturdayDefaultType { get; set; }
        public Nullable<short> SaturdayType { get; set; }
        public Nullable<float> SaturdayUnits { get; set; }
        public bool SundayPolicy { get; set; }
        public Nullable<int> SundayDefaultType { get; set; }
        public Nullable<short> SundayType { get; set; }
        public Nullable<float> SundayUnits { get; set; }
        public bool CountDailyPremiumTowardWeekly { get; set; }
        public bool CountHolidayTowardWeekly { get; set; }
        public bool CountVacationTowardWeekly { get; set; }
        public bool CountSickTowardWeekly { get; set; }
        public bool CountPersonalTowardWeekly { get; set; }
        public bool CountBonusTowardWeekly { get; set; }
        public bool MinimumPolicy { get; set; }
        public Nullable<float> MinimumQualifier { get; set; }
        public Nullable<float> MinimumHours { get; set; }
        public bool MinimumStorageType { get; set; }
        public bool ConsecutivePolicy { get; set; }
        public Nullable<int> ConsecutiveDays { get; set; }
        public Nullable<float> ConsecutiveQualifyingHours { get; set; }
        public bool ConsecutiveInclusive { get; set; }
        public Nullable<float> ConsecutiveOTHours { get; set; }
        public Nullable<float> ConsecutiveDTHours { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string PrUserName { get; set; }
        public string PrComputerName { get; set; }
        public string PPOther1 { get; set; }
        public string PPOther2 { get; set; }
        public Nullable<float> PPOther3 { get; set; }
        public Nullable<float> PPOther4 { get; set; }
        public string PPOther5 { get; set; }
        public string PPOther6 { get; set; }
        public Nullable<int> PPOther7 { get; set; }
        public byte[] upsize_ts { get; set; }
        public bool WeeklyDaysOver8 { get; set; }
        public bool SubPreviousWeekOption { get; set; }
        /// <summary>
        /// SubTravelHoursValue and SubAbsenceValue are strings, while SubMinHoursValue is a
        /// nullable float, so only the last can be read as a number without parsing.
        /// </summary>
        public string SubTravelHoursValue { get; set; }
        public bool SubTravelHoursOption { get; set; }
        public string SubAbsenceValue { get; set; }
        public bool SubAbsenceOption { get; set; }
        public bool SubSpervisorPaidOption { get; set; }
        public bool SubPTOOption { get; set; }
        public bool SubHomeOfRecordOption { get; set; }
        public bool SubPreviousWeekdayOption { get; set; }
        public bool SubWeekendWorkOption { get; set; }
        public bool Sub7DaySiteOption { get; set; }
        public bool SubWeekdayAvailableOption { get; set; }
        public Nullable<float> SubMinHoursValue { get; set; }
        public bool SubMinHoursOption { get; set; }
        public System.DateTime ModDate { get; set; }
        public bool UseSaturdayPolicyOnFriday { get; set; }
        public bool AlwaysRoundUp { get; set; }
        /// <summary>
        /// DisableAutoLunch is a bool that sits beside a separate nullable
        /// AutoLunchQualifyingHours, and the class does not link the two.
        /// </summary>
        public bool DisableAutoLunch { get; set; }
        public Nullable<float> AutoLunchQualifyingHours { get; set; }
        public bool IncludeOtherHoursinTotalTime { get; set; }
        /// <summary>
        /// DayBegin is a nullable DateTime, so a policy may leave it null.
        /// </summary>
        public Nullable<System.DateTime> DayBegin { get; set; }
    }
}
