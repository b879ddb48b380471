using System;

namespace ALSARA.ORM
{
    /// <summary>
    /// A user of the system with the stored password and the comma-separated code lists that limit what the user sees.
    /// </summary>
    public class Settings_Users_T
    {

        public int UserID { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string EmployeeID { get; set; }
        public string FirstEmployee { get; set; }
        public string FirstWorkDepartment { get; set; }
        public string FirstHomeDepartment { get; set; }
        public string FirstJobCode { get; set; }
        public string FirstPhaseCode { get; set; }
        public string FirstCostCode { get; set; }
        public string FirstDivision { get; set; }

    }
}
