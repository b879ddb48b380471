/*
 * Holds a period: an int PeriodID, nullable StartDate and EndDate, and a non-nullable ModDate.
 */
namespace ALSARA.ORM
{
    using System;
    
    public class TimeSup_Period_T
    {
        public int PeriodID { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
