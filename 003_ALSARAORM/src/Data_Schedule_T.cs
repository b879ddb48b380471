/*
 * Holds one named weekly schedule as a plain entity with no behavior of its own. It stores an in
 * time, an out time and a lunch amount for each of the seven days, a first day of week, and flags
 * and short values for rounding and grace around those times. When saved through ALSARAContext,
 * nullable DateTime fields that are null are skipped by the save-time date clamp. Set values are
 * moved into the SQL Server datetime range.
 */
using System;

namespace ALSARA.ORM
{ 
public class Data_Schedule_T
{

    public int ScheduleID { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public Nullable<short> FirstDayOfWeek { get; set; }

    public Nullable<System.DateTime> MondayIn { get; set; }

    public Nullable<System.DateTime> MondayOut { get; set; }

    public Nullable<float> MondayLunch { get; set; }

    public Nullable<System.DateTime> TuesdayIn { get; set; }

    public Nullable<System.DateTime> TuesdayOut { get; set; }

    public Nullable<float> TuesdayLunch { get; set; }

    public Nullable<System.DateTime> WednesdayIn { get; set; }

    public Nullable<System.DateTime> WednesdayOut { get; set; }

    public Nullable<float> WednesdayLunch { get; set; }

    public Nullable<System.DateTime> ThursdayIn { get; set; }

    public Nullable<System.DateTime> ThursdayOut { get; set; }

    public Nullable<float> ThursdayLunch { get; set; }

    public Nullable<System.DateTime> FridayIn { get; set; }

    public Nullable<System.DateTime> FridayOut { get; set; }

    public Nullable<float> FridayLunch { get; set; }

    public Nullable<System.DateTime> SaturdayIn { get; set; }

    public Nullable<System.DateTime> SaturdayOut { get; set; }

    public Nullable<float> SaturdayLunch { get; set; }

    public Nullable<System.DateTime> SundayIn { get; set; }

    public Nullable<System.DateTime> SundayOut { get; set; }

    public Nullable<float> SundayLunch { get; set; }

    public bool RoundToSchedule { get; set; }

    public bool RoundIns { get; set; }

    public bool RoundOuts { get; set; }

    public bool RoundLunches { get; set; }

    public Nullable<short> RoundBeforeIn { get; set; }

    public Nullable<short> RoundAfterOut { get; set; }

    public Nullable<short> GraceAfterIn { get; set; }

    public Nullable<short> GraceBeforeOut { get; set; }

    public bool ChangeTimesToRounded { get; set; }

    public Nullable<System.DateTime> CreateDate { get; set; }

    public string SUserName { get; set; }

    public string SComputerName { get; set; }

    public string SOther1 { get; set; }

    public string SOther2 { get; set; }

    public Nullable<float> SOther3 { get; set; }

    public Nullable<float> SOther4 { get; set; }

    public string SOther5 { get; set; }

    public string SOther6 { get; set; }

    public Nullable<int> SOther7 { get; set; }

    public bool RoundToHours { get; set; }

    public bool CreateTimeCards { get; set; }

    public byte[] upsize_ts { get; set; }

    /// <summary>
    /// ModDate is not nullable, so a schedule saved without setting it carries DateTime.MinValue.
    /// ALSARAContext.SaveChanges raises that value to the day of SqlDateTime.MinValue.
    /// </summary>
    public System.DateTime ModDate { get; set; }

}
}
