/*
 * Defines the TimeSup_Data_T entity that IDMDBContext exposes as a DbSet: a flat record with one
 * property per column and no behavior. Its members are all auto-properties, so the public-field
 * loops in ObjectHelpers see none of them, while ConvertToDataTable<TimeSup_Data_T> turns each
 * property into a column.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using ALSARA.ORM.Contracts;

namespace ALSARA.ORM
{
    /// <summary>
    /// Numbered properties form parallel groups: Reg1 to Reg16 each sit beside the OT and DT of the
    /// same number. Code reading them by index has to build the name, such as "OT" + 3.
    /// </summary>
    public class TimeSup_Data_T
    {
        /// <summary>
        /// DataID is a non-nullable int, so a new instance holds 0 until a value is assigned.
        /// </summary>
        public int DataID { get; set; }
        /// <summary>
        /// Nullable&lt;int&gt; lets ReportID and ApprovedByID stay null, which differs from 0. In a
        /// table from ConvertToDataTable they become int columns holding DBNull.
        /// </summary>
        public Nullable<int> ReportID { get; set; }
        public string DepartmentID { get; set; }
        public string JobID { get; set; }
        public string PhaseID { get; set; }
        public string CostCodeID { get; set; }
        public string DivisionID { get; set; }
        public string Level7 { get; set; }
        /// <summary>
        /// Nullable&lt;float&gt; properties use null for no value, so 0 is a real amount.
        /// ConvertToDataTable makes them Single columns and writes DBNull for null.
        /// </summary>
        public Nullable<float> Amount { get; set; }
        public Nullable<float> Unit { get; set; }
        public string Notes { get; set; }
        public string Signature { get; set; }
        public Nullable<float> RegHours { get; set; }
        public Nullable<float> OTHours { get; set; }
        public Nullable<float> DTHours { get; set; }
        /// <summary>
        /// The four bool flags are non-nullable, start false on a new instance, and are set
        /// independently of one another.
        /// </summary>
        public bool isSubmittedForApproval { get; set; }
        public bool isApproved { get; set; }
        public bool isRejected { get; set; }
        public string Issue { get; set; }
        public string EmployeeID { get; set; }
        public Nullable<int> ApprovedByID { get; set; }
        public Nullable<System.DateTime> DateIn { get; set; }
        /// <summary>
        /// Reg, OT and DT are strings, separate from the float Reg1 to DT16 groups that share their
        /// prefixes.
        /// </summary>
        public string Reg { get; set; }
        public string OT { get; set; }
        public string DT { get; set; }
        public bool isPosted { get; set; }
        public Nullable<float> Reg1 { get; set; }
        public Nullable<float> OT1 { get; set; }
        public Nullable<float> DT1 { get; set; }
        public Nullable<float> Reg2 { get; set; }
        public Nullable<float> OT2 { get; set; }
        public Nullable<float> DT2 { get; set; }
        public Nullable<float> Reg3 { get; set; }
        public Nullable<float> OT3 { get; set; }
        public Nullable<float> DT3 { get; set; }
        public Nullable<float> Reg4 { get; set; }
        public Nullable<float> OT4 { get; set; }
        public Nullable<float> DT4 { get; set; }
        public Nullable<float> Reg5 { get; set; }
        public Nullable<float> OT5 { get; set; }
        public Nullable<float> DT5 { get; set; }
        public Nullable<float> Reg6 { get; set; }
        public Nullable<float> OT6 { get; set; }
        public Nullable<float> DT6 { get; set; }
        public Nullable<float> Reg7 { get; set; }
        public Nullable<float> OT7 { get; set; }
        public Nullable<float> DT7 { get; set; }
        public string EmpName { get; set; }
        /// <summary>
        /// byte[] is a reference type, so upsize_ts is null on a new instance, and
        /// ConvertToDataTable keeps it as a byte[] column.
        /// </summary>
        public byte[] upsize_ts { get; set; }
        public Nullable<float> Reg8 { get; set; }
        public Nullable<float> OT8 { get; set; }
        public Nullable<float> DT8 { get; set; }
        public Nullable<float> Reg9 { get; set; }
        public Nullable<float> OT9 { get; set; }
        public Nullable<float> DT9 { get; set; }
        public Nullable<float> Reg10 { get; set; }
        public Nullable<float> OT10 { get; set; }
        public Nullable<float> DT10 { get; set; }
        public Nullable<float> Reg11 { get; set; }
        public Nullable<float> OT11 { get; set; }
        public Nullable<float> DT11 { get; set; }
        public Nullable<float> Reg12 { get; set; }
        public Nullable<float> OT12 { get; set; }
        public Nullable<float> DT12 { get; set; }
        public Nullable<float> Reg13 { get; set; }
        public Nullable<float> OT13 { get; set; }
        public Nullable<float> DT13 { get; set; }
        public Nullable<float> Reg14 { get; set; }
        public Nullable<float> OT14 { get; set; }
        public Nullable<float> DT14 { get; set; }
        public Nullable<float> Reg15 { get; set; }
        public Nullable<float> OT15 { get; set; }
        public Nullable<float> DT15 { get; set; }
        /// <summary>
        /// Period is held as a string, unlike the int PeriodID of TimeSup_Period_T.
        /// </summary>
        public string Period { get; set; }
        public Nullable<float> Reg16 { get; set; }
        public Nullable<float> OT16 { get; set; }
        public Nullable<float> DT16 { get; set; }
        /// <summary>
        /// Each OtherPunchTypeN string pairs with the OtherHoursN float of the same N, for N from 1
        /// to 16.
        /// </summary>
        public string OtherPunchType1 { get; set; }
        public Nullable<float> OtherHours1 { get; set; }
        public string OtherPunchType2 { get; set; }
        public Nullable<float> OtherHours2 { get; set; }
        public string OtherPunchType3 { get; set; }
        public Nullable<float> OtherHours3 { get; set; }
        public string OtherPunchType4 { get; set; }
        public Nullable<float> OtherHours4 { get; set; }
        public string OtherPunchType5 { get; set; }
        public Nullable<float> OtherHours5 { get; set; }
        public string OtherPunchType6 { get; set; }
        public Nullable<float> OtherHours6 { get; set; }
        public string OtherPunchType7 { get; set; }
        public Nullable<float> OtherHours7 { get; set; }
        public string OtherPunchType8 { get; set; }
        public Nullable<float> OtherHours8 { get; set; }
        public string OtherPunchType9 { get; set; }
        public Nullable<float> OtherHours9 { get; set; }
        public string OtherPunchType10 { get; set; }
        public Nullable<float> OtherHours10 { get; set; }
        public string OtherPunchType11 { get; set; }
        public Nullable<float> OtherHours11 { get; set; }
        public string OtherPunchType12 { get; set; }
        public Nullable<float> OtherHours12 { get; set; }
        public string OtherPunchType13 { get; set; }
        public Nullable<float> OtherHours13 { get; set; }
        public string OtherPunchType14 { get; set; }
        public Nullable<float> OtherHours14 { get; set; }
        public string OtherPunchType15 { get; set; }
        public Nullable<float> OtherHours15 { get; set; }
        public string OtherPunchType16 { get; set; }
        public Nullable<float> OtherHours16 { get; set; }
        /// <summary>
        /// ModDate is not nullable, so an instance left unset holds DateTime.MinValue, whereas
        /// DateIn can be null.
        /// </summary>
        public System.DateTime ModDate { get; set; }
        public string Level8 { get; set; }
        public string Level9 { get; set; }
        /// <summary>
        /// TCOther3 and TCOther4 are nullable floats while TCOther1, 2, 5 and 6 are strings, so the
        /// number alone does not give the type.
        /// </summary>
        public Nullable<float> TCOther3 { get; set; }
        public Nullable<float> TCOther4 { get; set; }
        public string TCOther1 { get; set; }
        public string TCOther2 { get; set; }
        public string TCOther5 { get; set; }
        public string TCOther6 { get; set; }
    }
}
