/*
 * Carries one entry's ID, approved and rejected flags, and issue text.
 */
namespace ALSARA.Data.Models
{
    public class TimeEntryApproval
    {
        public int DataID { get; set; }
        public bool IsApproved { get; set; }
        public bool IsRejected { get; set; }
        public string Issue { get; set; }
    }
}
