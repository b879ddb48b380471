/*
 * Plain employee record holding an ID, first, last and full names, and a supervisor flag; FullName
 * is stored and not computed.
 */
namespace ALSARA.Data.Models
{
    public class Level1
    {
        public string EmployeeID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public bool IsSupervisor { get; set; }
    }
}
