/*
 * Holds one shift definition as a plain entity: group and number, start and end times, a minimum,
 * and a differential type with units. Its non-nullable ModDate is moved into the SQL Server
 * datetime range when saved through ALSARAContext.
 */
using System;

namespace ALSARA.ORM {

public class Data_Shifts_T
{

    public int ShiftID { get; set; }

    public string ShiftGroup { get; set; }

    public Nullable<int> ShiftNumber { get; set; }

    public string Description { get; set; }

    public Nullable<System.DateTime> Start { get; set; }

    public Nullable<System.DateTime> End { get; set; }

    public Nullable<float> MinimumRequired { get; set; }

    public string DifferentialType { get; set; }

    public Nullable<float> DifferentialUnits { get; set; }

    public Nullable<System.DateTime> SHCreateDate { get; set; }

    public string txtShiftOther1 { get; set; }

    public string txtShiftOther2 { get; set; }

    public string txtShiftOther3 { get; set; }

    public Nullable<int> lngShiftOther4 { get; set; }

    public Nullable<float> sngShiftOther5 { get; set; }

    public Nullable<float> sngShiftOther6 { get; set; }

    public byte[] upsize_ts { get; set; }

    public System.DateTime ModDate { get; set; }

}
}
