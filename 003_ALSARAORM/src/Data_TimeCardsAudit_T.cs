/*
 * Holds one change record: who changed which field and when, with the old and new values kept as
 * text and tied back through the nullable Counter.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_TimeCardsAudit_T
    {
        public int AuditID { get; set; }
        public Nullable<int> Counter { get; set; }
        public string UserID { get; set; }
        public Nullable<DateTime> ChangeDate { get; set; }
        public string Field { get; set; }
        public string OrigValue { get; set; }
        public string NewValue { get; set; }
        public DateTime ModDate { get; set; }
    }
}
