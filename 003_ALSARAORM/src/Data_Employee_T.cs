/*
 * Holds one employee record as plain get/set properties and adds two read-only name properties
 * that build a display name from FirstName and LastName on each read. The derived names are
 * computed, not stored, so they always reflect the current first and last name values, and
 * MidInitial takes no part in either. Rates use decimal, while hours, percentages and coordinates
 * use float.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Employee_T {
        /// <summary>
        /// Joins first and last name with a single space, skipping any part that is null or empty
        /// and adding the space only when both are present. For example, Ann and Lee give "Ann
        /// Lee", a null FirstName with Lee gives "Lee", and both missing give an empty string
        /// rather than null.
        /// </summary>
        public string FullName
        {
            get
            {
                string name = "";

                if (!string.IsNullOrEmpty(FirstName))
                    name += FirstName;

                if (!string.IsNullOrEmpty(LastName))
                {
                    // The separator depends on name already holding text, so a missing first name
                    // never leaves a leading space.
                    if (!string.IsNullOrEmpty(name))
                        name += " ";

                    name += LastName;
                }
                
                return name;
            }
        }

        /// <summary>
        /// Applies the same rules in reverse order with a comma and space between, so Ann and Lee
        /// give "Lee, Ann" and a lone FirstName gives "Ann" with no comma. Values are not trimmed:
        /// a FirstName of a single space counts as present and is kept as it is.
        /// </summary>
        public string FullNameRev
        {
            get
            {
                string name = "";

                if (!string.IsNullOrEmpty(LastName))
                    name += LastName;

                if (!string.IsNullOrEmpty(FirstName))
                {
                    // Adds the comma only when a last name was written first, so a FirstName alone
                    // yields no leading comma.
                    if (!string.IsNullOrEmpty(name))
                        name += ", ";

                    name += FirstName;
                }

                return name;
            }
        }

        public string EmployeeID { get; set; }
        public string PayrollID { get; set; }
        public string SocialSecurity { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MidInitial { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string AlternatePhone { get; set; }
        public string CellPhone { get; set; }
        public string Pager { get; set; }
        public string Email { get; set; }
        public Nullable<System.DateTime> HireDate { get; set; }
        public Nullable<System.DateTime> TerminationDate { get; set; }
        public string HomeDepartment { get; set; }
        public string HomeDivision { get; set; }
        public Nullable<int> AutoLunchGroupID { get; set; }
        public Nullable<int> PremiumPolicyID { get; set; }
        public Nullable<int> HolidayGroupID { get; set; }
        public Nullable<int> ScheduleID { get; set; }
        public Nullable<int> ShiftID { get; set; }
        public Nullable<int> ShiftNumber { get; set; }
        public bool ShiftDifferential { get; set; }
        public string ClassificationCode { get; set; }
        public string GeneralLedgerCode { get; set; }
        public string UnionCode { get; set; }
        public string WorkersCompCode { get; set; }
        public Nullable<float> WorkersCompPercentage { get; set; }
        public Nullable<float> OverHeadPercentage { get; set; }
        /// <summary>
        /// HourlyRate and BillRate are decimal, so money values keep exact decimal fractions,
        /// unlike the float fields.
        /// </summary>
        public Nullable<decimal> HourlyRate { get; set; }
        public Nullable<decimal> BillRate { get; set; }
        public bool UseDefaults { get; set; }
        public string DefaultWorkDepartment { get; set; }
        public string DefaultJob { get; set; }
        public string DefaultPhase { get; set; }
        public string DefaultCostCode { get; set; }
        public string PhotoFilePath { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Active, IsSupervisor and the other plain bool fields default to false on a new instance.
        /// </summary>
        public bool Active { get; set; }
        public bool IsSupervisor { get; set; }
        public bool IsSupervisor2 { get; set; }
        public string Supervisor { get; set; }
        public string Scanner { get; set; }
        public string Vehicle { get; set; }
        public string OperatorStamp { get; set; }
        public Nullable<System.DateTime> DateTimeStamp { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string EUserName { get; set; }
        public string EComputerName { get; set; }
        public string EmpOther1 { get; set; }
        public string EmpOther2 { get; set; }
        public Nullable<float> EmpOther3 { get; set; }
        public Nullable<float> EmpOther4 { get; set; }
        public string EmpOther5 { get; set; }
        public string EmpOther6 { get; set; }
        public Nullable<int> EmpOther7 { get; set; }
        public Nullable<System.DateTime> EDateHired { get; set; }
        public string EEmergencyPhone { get; set; }
        public string EEmergencyContact { get; set; }
        public string ECrossStreet { get; set; }
        public string ETraining1 { get; set; }
        public string ETraining2 { get; set; }
        public string ETraining3 { get; set; }
        public string ETraining4 { get; set; }
        public string ETraining5 { get; set; }
        public string ETraining6 { get; set; }
        public bool CreateEquipmentPunches { get; set; }
        public Nullable<int> AccrualPolicyID { get; set; }
        public Nullable<float> SickAccrued { get; set; }
        public Nullable<float> VacationAccrued { get; set; }
        public Nullable<float> PersonalAccrued { get; set; }
        public bool CopyEmployeeHoursToEquipment { get; set; }
        public Nullable<float> EquipmentHours { get; set; }
        public Nullable<System.DateTime> LastEndOfPayPeriodAccrual { get; set; }
        public Nullable<System.DateTime> NextAnniversaryDate { get; set; }
        public byte[] upsize_ts { get; set; }
        public bool AddressChanged { get; set; }
        public Nullable<float> Longitude { get; set; }
        public Nullable<float> Latitude { get; set; }
        public string Supervisor2 { get; set; }
        public string AuthenticationID { get; set; }
        /// <summary>
        /// ModDate is not nullable, so it holds DateTime.MinValue until it is set.
        /// </summary>
        public System.DateTime ModDate { get; set; }
        public bool EmpOther8 { get; set; }
        public bool EmpOther9 { get; set; }
    }
}
