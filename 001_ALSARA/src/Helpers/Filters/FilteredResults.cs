/*
 * Narrows the lists in a FilteredResultsRequirements object down to the employees, inventory,
 * equipment, departments, jobs, phases, cost codes, divisions, shifts, time cards and calculated
 * totals that pass the filter ranges, the per-user setting lists and fixed home-department codes.
 * Each Get method builds and caches its list on first use, and GetDataTable also caches a
 * DataTable copy. IsValidLevel reads the cached fields directly, so the lookup lists must be
 * loaded first. SetTimeCards loads all the lookups it needs before filtering, and SetEmployees
 * loads shifts, home departments and divisions. Time cards are then limited to the date window and
 * to codes found in those lookups, and calculated totals are limited to the surviving time cards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Helpers.Filters
{
    public class FilteredResults
    {
        #region Private Variables

        private readonly FilteredResultsRequirements _req;

        private IEnumerable<Data_Employee_T> _employees;
        /// <summary>
        /// Inventory and equipment are employee records picked out by home department code.
        /// </summary>
        private IEnumerable<Data_Employee_T> _inventory;
        private IEnumerable<Data_Employee_T> _equipment;
        private IEnumerable<Data_Department_T> _homeDepartments;
        private IEnumerable<Data_Department_T> _workDepartments;
        private IEnumerable<Data_Job_T> _jobs;
        private IEnumerable<Data_Phase_T> _phases;
        private IEnumerable<Data_CostCode_T> _costCode;
        private IEnumerable<Data_Division_T> _division;
        private IEnumerable<Data_Shifts_T> _shifts;
        private IEnumerable<Data_TimeCards_T> _timeCards;
        private IEnumerable<CalculatedTotals_T> _calculatedTotals;
        /// <summary>
        /// IDs of employees that passed SetEmployees and are active, or all of them when inactive
        /// employees are shown; IsValidLevel uses this list for the EmployeeID level.
        /// </summary>
        private IEnumerable<string> _validEmps;

        /// <summary>
        /// DataTable copies of the lists; an empty table counts as not yet built.
        /// </summary>
        private DataTable _dtEmployees = new DataTable();
        private DataTable _dtDepartments = new DataTable();
        private DataTable _dtJobs = new DataTable();
        private DataTable _dtPhases = new DataTable();
        private DataTable _dtCostCodes = new DataTable();
        private DataTable _dtTimeCards = new DataTable();
        private DataTable _dtCalculatedTotals = new DataTable();
        private DataTable _dtDivisions = new DataTable();
        private DataTable _dtInventory = new DataTable();
        private DataTable _dtEquipment = new DataTable();

        #endregion

        #region Constructors

        public FilteredResults(FilteredResultsRequirements req)
        {
            _req = req;
            // A missing UserSettings is replaced on the shared requirements object, so later reads
            // of its First* lists do not dereference null.
            if (_req.UserSettings == null)
            {
                _req.UserSettings = new Settings_Users_T();
            }
        }

        #endregion

        #region Region Getters

        public DataTable GetDataTable(FiltersResults filtersResults)
        {
            var dt = new DataTable();
            switch (filtersResults)
            {
                case FiltersResults.CalculatedTotals:
                    // A result with no rows is converted again on every call, because only a row
                    // count of zero marks the cache as empty.
                    if(_dtCalculatedTotals.Rows.Count == 0)
                        _dtCalculatedTotals = Utilities.LINQToDataTable(GetCalculatedTotals());
                    dt = _dtCalculatedTotals;
                    break;
                case FiltersResults.TimeCards:
                    if(_dtTimeCards.Rows.Count == 0)
                        _dtTimeCards = Utilities.LINQToDataTable(GetTimeCards());
                    dt = _dtTimeCards;
                    break;
                case FiltersResults.Employee:
                    if(_dtEmployees.Rows.Count == 0)
                        _dtEmployees = Utilities.LINQToDataTable(GetEmployees());
                    dt = _dtEmployees;
                    break;
                case FiltersResults.Equipment:
                    if (_dtEquipment.Rows.Count == 0)
                        _dtEquipment = Utilities.LINQToDataTable(GetEquipment());
                    dt = _dtEquipment;
                    break;
                case FiltersResults.Inventory:
                    if (_dtInventory.Rows.Count == 0)
                        _dtInventory = Utilities.LINQToDataTable(GetInventory());
                    dt = _dtInventory;
                    break;
                // The Departments table is built from work departments, not home departments.
                case FiltersResults.Departments:
                    if(_dtDepartments.Rows.Count == 0)
                        _dtDepartments = Utilities.LINQToDataTable(GetWorkDepartments());
                    dt = _dtDepartments;
                    break;
                case FiltersResults.Jobs:
                    if(_dtJobs.Rows.Count == 0)
                        _dtJobs = Utilities.LINQToDataTable(GetJobs());
                    dt = _dtJobs;
                    break;
                case FiltersResults.Phases:
                    if(_dtPhases.Rows.Count == 0)
                        _dtPhases = Utilities.LINQToDataTable(GetPhases());
                    dt = _dtPhases;
                    break;
                case FiltersResults.CostCodes:
                    if(_dtCostCodes.Rows.Count == 0)
                        _dtCostCodes = Utilities.LINQToDataTable(GetCostCodes());
                    dt = _dtCostCodes;
                    break;
                case FiltersResults.Divisions:
                    if (_dtDivisions.Rows.Count == 0)
                        _dtDivisions = Utilities.LINQToDataTable(GetDivisions());
                    dt = _dtDivisions;
                    break;
            }
            // A FiltersResults value with no case returns a new empty table.
            return dt;
        }
        /// <summary>
        /// Each call wraps the same cached table in a new view.
        /// </summary>
        public DataView GetDataView(FiltersResults filtersResults)
        {
            return new DataView(GetDataTable(filtersResults));
        }
        /// <summary>
        /// Each getter builds its list only while the field is null, so an empty list stays cached.
        /// </summary>
        public IEnumerable<CalculatedTotals_T> GetCalculatedTotals()
        {
            if (_calculatedTotals == null)
                SetCalculatedTotals();
            return _calculatedTotals;
        }
        public IEnumerable<Data_TimeCards_T> GetTimeCards()
        {
            if(_timeCards == null)
                SetTimeCards();
            return _timeCards;
        }
        public IEnumerable<Data_Employee_T> GetEmployees()
        {
            if(_employees == null)
                SetEmployees();
            return _employees;
        }
        public IEnumerable<Data_Employee_T> GetInventory()
        {
            if (_inventory == null)
                SetInventory();
            return _inventory;
        }
        public IEnumerable<Data_Employee_T> GetEquipment()
        {
            if (_equipment == null)
                SetEquipment();
            return _equipment;
        }                                  
        public IEnumerable<Data_Department_T> GetWorkDepartments()
        {
            if (_workDepartments == null)
                SetWorkDepartments();
            return _workDepartments;
        }
        public IEnumerable<Data_Department_T> GetHomeDepartments()
        {
            if (_homeDepartments == null)
                SetHomeDepartments();
            return _homeDepartments;
        }
        public IEnumerable<Data_Job_T> GetJobs()
        {
            if(_jobs == null)
                SetJobs();
            return _jobs;
        }
        public IEnumerable<Data_Phase_T> GetPhases()
        {
            if(_phases == null)
                SetPhases();
            return _phases;
        }
        public IEnumerable<Data_CostCode_T> GetCostCodes()
        {
            if(_costCode == null)
                SetCostCodes();
            return _costCode;
        }
        public IEnumerable<Data_Division_T> GetDivisions()
        {
            if (_division == null)
                SetDivision();
            return _division;
        }
        public IEnumerable<Data_Shifts_T> GetShifts()
        {
            if (_shifts == null)
                SetShifts();
            return _shifts;
        }

        #endregion

        #region Is Methods

        public bool IsLevelFiltered(string level)
        {
            // A level counts as filtered only when a FilterItem exists for it and either its First
            // is a real start or its Last is not a default. Because && binds tighter than ||, the
            // cost code start "01" and an empty start are treated as unset. For example, CostCode
            // with First "01" and Last FilterDefaults.Last gives false, while JobCode with Last
            // "500" gives true.
            var filter = _req.FilterItems.FirstOrDefault(x => x.Level == level);
            var masterItem = new List<string> { FilterDefaults.NumericLast.ToString(), FilterDefaults.Last, "" };
            return filter != null && (filter.First != FilterDefaults.First && !(filter.Level == "CostCode" && filter.First == "01") && filter.First != "" || !masterItem.Contains(filter.Last));
        }

        public bool IsValidLevel(string level, string item)
        {
            var isValid = false;
            // An unfiltered level accepts every item without touching the lookup fields, which may
            // still be null.
            if(IsLevelFiltered(level) == false)
                return true;
            // The ID levels check the employee ID against the employee, inventory or equipment
            // lists that SetEmployees, SetInventory and SetEquipment fill.
            if (level == "EmployeeID" || level == "Inventory" || level == "Equipment")
            {
                switch (level)
                {
                    case "EmployeeID":
                        isValid = _validEmps.Contains(item);
                        break;
                    case "Inventory":
                        isValid = _inventory.Any(x => x.EmployeeID == item);
                        break;
                    case "Equipment":
                        isValid = _equipment.Any(x => x.EmployeeID == item);
                        break;
                }
                return isValid;
            }
            switch (level)
            {
                case "WorkDepartment":
                    isValid = _workDepartments.Any(x => x.DepartmentCode == item);
                    break;
                case "DepartmentCode":
                    isValid = _homeDepartments.Any(x => x.DepartmentCode == item);
                    break;
                case "JobCode":
                    isValid = _jobs.Any(x => x.JobCode == item);
                    break;
                case "PhaseCode":
                    isValid = _phases.Any(x => x.PhaseCode == item);
                    break;
                case "CostCode":
                    isValid = _costCode.Any(x => x.CostCode == item);
                    break;
                case "DivisionCode":
                    isValid = _division.Any(x => x.DivisionCode == item);
                    break;
                case "ShiftNumber":
                    // Shift numbers are compared as strings, matching the ToString form that
                    // callers pass.
                    isValid = _shifts.Any(x => x.ShiftNumber.ToString() == item);
                    break;
            }

            return isValid;
        }

        #endregion
        
        #region Set Methods

        public void SetTimeCards()
        {
            // Materializes each lookup once, so the repeated Any calls in IsValidLevel do not
            // re-run the queries.
            _employees = GetEmployees().ToList();
            _inventory = GetInventory().ToList();
            _equipment = GetEquipment().ToList();
            _workDepartments = GetWorkDepartments().ToList();
            _jobs = GetJobs().ToList();
            _phases = GetPhases().ToList();
            _costCode = GetCostCodes().ToList();

            // The window is half-open: a card stamped exactly at EndDateTime is left out.
            var tc = _req.TimeCards.Where(x => x.TimeStamp >= _req.StartDateTime && x.TimeStamp < _req.EndDateTime).ToList();
            // Only the ID levels that actually have a filter take part in the ID check.
            var idLevels = new[] { "EmployeeID", "Inventory", "Equipment" }.Where(IsLevelFiltered).ToList();
            // An ID passes when no ID level is filtered or it matches any filtered one. For
            // example, with only Equipment filtered, a card whose EmployeeID is in the equipment
            // list passes. Work department, job, phase and cost code must then all be valid.
            _timeCards = tc.Where(x => idLevels.Count == 0 || idLevels.Any(level => IsValidLevel(level, x.EmployeeID))).Where(x => IsValidLevel("WorkDepartment", x.Department) && IsValidLevel("JobCode", x.Job) && IsValidLevel("PhaseCode", x.Phase) && IsValidLevel("CostCode", x.CostCode)).ToList();
        }

        public void SetCalculatedTotals()
        {
            // An inner join on Counter keeps only totals whose time card passed; a total appears
            // once per matching time card.
            _calculatedTotals =
                _req.CalculatedTotals.Join(GetTimeCards(), calc => calc.Counter, tc => tc.Counter,
                    (calc, tc) => calc).ToList();
        }

        public void SetEmployees()
        {
            // Shifts, home departments and divisions are loaded before filtering, because
            // IsValidLevel reads them below.
            _shifts = GetShifts();
            _homeDepartments = GetHomeDepartments();
            _division = GetDivisions();
            // With no EmployeeID filter item, an empty FilterItem is passed to Compare.IsInRange.
            var empItem = _req.FilterItems.FirstOrDefault(x => x.Level == "EmployeeID") ?? new FilterItem();
            // Home departments 200 and 300, the codes SetEquipment and SetInventory draw from, and
            // 400 are left out. A null shift is checked as "0".
            var employees = _req.Employees.Where(x => Compare.IsInRange(x.EmployeeID, empItem) && x.HomeDepartment != "200" && x.HomeDepartment != "300" && x.HomeDepartment != "400" && IsValidLevel("DepartmentCode", x.HomeDepartment) && IsValidLevel("DivisionCode", x.HomeDivision) && IsValidLevel("ShiftNumber", (x.ShiftNumber ?? 0).ToString())
                && IsUserSettingValidEntry(_req.UserSettings.FirstEmployee, x.EmployeeID)).ToList();
            // _employees keeps inactive employees, but the ID check in SetTimeCards only accepts
            // active ones unless ShowInactiveEmployees is set.
            _validEmps = employees.Where(x => x.Active || _req.ShowInactiveEmployees).Select(x => x.EmployeeID).ToList();
            _employees = employees;
        }

        public bool IsUserSettingValidEntry(string setting, string item)
        {
            // An empty or null setting places no limit on the items.
            if (string.IsNullOrEmpty(setting))
                return true;
            // Spaces are removed, then the list is split on commas and matched exactly. For
            // example, " 100, 200" accepts "200" but not "2000".
            return setting.Replace(" ", "").Split(',').Contains(item);
        }

        public void SetInventory()
        {
            var empItem = _req.FilterItems.FirstOrDefault(x => x.Level == "Inventory") ?? new FilterItem();
            // Inventory is active employees in home department 300, with no user-setting list
            // applied.
            _inventory = _req.Employees.Where(x => Compare.IsInRange(x.EmployeeID, empItem) && x.HomeDepartment == "300" && x.Active).ToList();
        }

        public void SetEquipment()
        {
            var empItem = _req.FilterItems.FirstOrDefault(x => x.Level == "Equipment") ?? new FilterItem();
            // Equipment is active employees in home department 200.
            _equipment = _req.Employees.Where(x => Compare.IsInRange(x.EmployeeID, empItem) && x.HomeDepartment == "200" && x.Active).ToList();
        }

        public void SetWorkDepartments()
        {
            var deptItem = _req.FilterItems.FirstOrDefault(x => x.Level == "WorkDepartment") ?? new FilterItem();
            // Work departments must fall in the WorkDepartment range and in the user's
            // work-department list.
            _workDepartments = _req.Departments.Where(x => Compare.IsInRange(x.DepartmentCode, deptItem)).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstWorkDepartment, x.DepartmentCode)).ToList();
        }

        public void SetHomeDepartments()
        {
            var deptItem = _req.FilterItems.FirstOrDefault(x => x.Level == "DepartmentCode") ?? new FilterItem();
            // Home departments use the same department list but the DepartmentCode range and the
            // home-department setting.
            _homeDepartments = _req.Departments.Where(x => Compare.IsInRange(x.DepartmentCode, deptItem)).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstHomeDepartment, x.DepartmentCode)).ToList();
        }

        public void SetJobs()
        {
            var jobItem = _req.FilterItems.FirstOrDefault(x => x.Level == "JobCode") ?? new FilterItem();
            // Only jobs whose JActive is exactly true are kept.
            _jobs = _req.Jobs.Where(x => Compare.IsInRange(x.JobCode, jobItem) && x.JActive == true).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstJobCode, x.JobCode)).ToList();
        }

        public void SetPhases()
        {
            var phaseItem = _req.FilterItems.FirstOrDefault(x => x.Level == "PhaseCode") ?? new FilterItem();
            _phases = _req.Phases.Where(x => Compare.IsInRange(x.PhaseCode, phaseItem)).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstPhaseCode, x.PhaseCode)).ToList();
        }

        public void SetCostCodes()
        {
            var costCodeItem = _req.FilterItems.FirstOrDefault(x => x.Level == "CostCode") ?? new FilterItem();
            // Inactive cost codes are dropped before the user-setting check.
            _costCode = _req.CostCodes.Where(x => Compare.IsInRange(x.CostCode, costCodeItem) && x.Active).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstCostCode, x.CostCode)).ToList();
        }

        public void SetDivision()
        {
            var divItem = _req.FilterItems.FirstOrDefault(x => x.Level == "DivisionCode") ?? new FilterItem();
            _division = _req.Divisions.Where(x => Compare.IsInRange(x.DivisionCode, divItem)).Where(x => IsUserSettingValidEntry(_req.UserSettings.FirstDivision, x.DivisionCode)).ToList();
        }

        public void SetShifts()
        {
            var shiftItem = _req.FilterItems.FirstOrDefault(x => x.Level == "ShiftNumber") ?? new FilterItem();
            // Shift numbers are range-checked as strings, and no user setting limits shifts.
            _shifts = _req.Shifts.Where(x => Compare.IsInRange(x.ShiftNumber.ToString(), shiftItem)).ToList();
        }

        #endregion
    }
}
