/*
 * Bundles everything a filtered-results computation receives: the filter ranges, a date window, a
 * switch for inactive employees, the user's settings, and the time cards, totals and lookup
 * tables. The date window defaults to a span wide enough to leave most timestamps unfiltered.
 */
using System;
using System.Collections.Generic;
using ALSARA.ORM;

namespace ALSARA.Helpers.Filters {
	public class FilteredResultsRequirements {
		public bool ShowInactiveEmployees;
		public DateTime StartDateTime = new DateTime(1970, 1, 1);
		public DateTime EndDateTime = new DateTime(3000, 1, 1);
		public IEnumerable<FilterItem> FilterItems;
		public IEnumerable<Data_TimeCards_T> TimeCards;
		public IEnumerable<CalculatedTotals_T> CalculatedTotals;
		public IEnumerable<Data_Employee_T> Employees;
		public IEnumerable<Data_Department_T> Departments;
		public IEnumerable<Data_Job_T> Jobs;
		public IEnumerable<Data_Phase_T> Phases;
		public IEnumerable<Data_CostCode_T> CostCodes;
		public IEnumerable<Data_Division_T> Divisions;
		public IEnumerable<Data_Shifts_T> Shifts;
		public Settings_Users_T UserSettings;
	}
}
