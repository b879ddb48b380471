/*
 * Holds one company's settings as plain get/set properties with no behaviour of its own, so every
 * rule about these values lives in the code that reads and writes them. Reference-type and
 * Nullable<T> properties can be null, while the bool, int and DateTime ones always carry a value,
 * which is false, 0 or DateTime.MinValue on a new instance.
 */
using System;

namespace ALSARA.ORM
{
    public class Company_T
    {
        public int CompanyID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Address_1 { get; set; }
        public string Address_2 { get; set; }
        public string Phone { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string DataPath { get; set; }
        public string ArchivePath { get; set; }
        /// <summary>
        /// Logo holds raw bytes by reference, so if the caller later changes the array it assigned,
        /// this object sees the change.
        /// </summary>
        public byte[] Logo { get; set; }
        public string ReportHeader { get; set; }
        public Nullable<int> CurrentExport { get; set; }
        public string PeriodType { get; set; }
        /// <summary>
        /// DecimalPlaces and RoundTime are Nullable&lt;short&gt;: null has to be treated as unset,
        /// and no value above 32767 fits.
        /// </summary>
        public Nullable<short> DecimalPlaces { get; set; }
        public Nullable<short> RoundTime { get; set; }
        public Nullable<int> MatchPunchesThreshold { get; set; }
        public Nullable<int> MatchPunchesThresholdEquipment { get; set; }
        public bool ArchiveMatchedPunches { get; set; }
        public string MatchedPunchesArchivePath { get; set; }
        public Nullable<int> DuplicateThreshold { get; set; }
        public bool AutoDeleteDuplicates { get; set; }
        public bool DuplicateIncludeJob { get; set; }
        public bool DuplicateIncludePhase { get; set; }
        public bool DuplicateIncludeCostCode { get; set; }
        public bool DuplicateIncludeUnits { get; set; }
        /// <summary>
        /// EmployeeLimitCode is a nullable single-precision float with about seven significant
        /// digits, so storing 123456789 reads back as 123456792.
        /// </summary>
        public Nullable<float> EmployeeLimitCode { get; set; }
        public string COther1 { get; set; }
        public string COther2 { get; set; }
        public Nullable<int> COther3 { get; set; }
        public Nullable<float> COther4 { get; set; }
        public bool COther5 { get; set; }
        public bool ByPassGenerateDataQuest { get; set; }
        public bool PeriodBasedOnDateOut { get; set; }
        public Nullable<DateTime> LimitExpireDate { get; set; }
        public bool ApplySubsistencePolicy { get; set; }
        public string LimitCode { get; set; }
        public string ELCDenc { get; set; }
        public Nullable<DateTime> StartTime { get; set; }
        public Nullable<DateTime> DateLast { get; set; }
        public Nullable<DateTime> DateFirst { get; set; }
        public bool UsePunchRounding { get; set; }
        public string RoundOutType { get; set; }
        public Nullable<int> RoundOutMin { get; set; }
        public string RoundInType { get; set; }
        public Nullable<int> RoundInMin { get; set; }
        public DateTime ModDate { get; set; }
        public Nullable<int> PayrollStartDay { get; set; }
    }
}
