/*
 * Holds time card filter criteria: a period begin and end, plus lists of home departments,
 * employee IDs, departments, jobs, phases and cost codes.
 */
using System;
using System.Collections.Generic;
using ALSARA.ORM;

namespace ALSARA.Data.Models
{
    public class TimeCardFilters
    {
        public DateTime PeriodBegin;
        public DateTime PeriodEnd;
        public List<Data_Department_T> HomeDepartments;
        public List<string> EmployeeIds;
        public List<Data_Department_T> Departments;
        public List<Data_Job_T> Jobs;
        public List<Data_Phase_T> Phases;
        public List<Data_CostCode_T> CostCodes;
    }
}
