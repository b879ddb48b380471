using System;

namespace ALSARA.Processes
{
    /// <summary>
    /// An employee on one day. A struct, so two with the same employee and date are equal and
    /// Distinct keeps one of them.
    /// </summary>
    public struct EmployeeDate
    {
        public string EmployeeId { get; set; }
        public DateTime Date { get; set; }
    }
}
