/*
 * Holds one schedule assignment for an employee on an optional date, with no logic. It carries
 * level strings Level2 to Level5 and Level7 to Level9, seven TCOther strings and notes.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_ScheduleAssignments_T {
        public int ID { get; set; }
        public string EmployeeID { get; set; }
        /// <summary>
        /// Date is nullable, so an assignment can exist with no date set.
        /// </summary>
        public Nullable<System.DateTime> Date { get; set; }
        public string Level2 { get; set; }
        public string Level3 { get; set; }
        public string Level4 { get; set; }
        public string Level5 { get; set; }
        public string Level7 { get; set; }
        public string Level8 { get; set; }
        public string Level9 { get; set; }
        public string TCOther1 { get; set; }
        public string TCOther2 { get; set; }
        public string TCOther3 { get; set; }
        public string TCOther4 { get; set; }
        public string TCOther5 { get; set; }
        public string TCOther6 { get; set; }
        public string TCOther7 { get; set; }
        public string Notes { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
