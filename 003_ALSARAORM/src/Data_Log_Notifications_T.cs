/*
 * Holds one notification log row that names an employee ID and a notification type as strings,
 * with an optional creation date.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Log_Notifications_T {
        public int ID { get; set; }
        public string EmployeeID { get; set; }
        public string NotificationType { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
