/*
 * Pairs an employee ID with a class and an optional decimal rate, stamped with a modification
 * date.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_EmpClassRate_T
    {

        public int EmpClassRateID { get; set; }
        public string EmployeeID { get; set; }
        public string Class { get; set; }
        public decimal? Rate { get; set; }
        public DateTime ModDate { get; set; }

    }
}
