/*
 * Builds the queries that pick which employees, departments, jobs, phases, cost codes and work
 * orders a mobile device receives. The choice is driven by flags on a Data_MobileDevice_T row and
 * by Data_MobileLevels_T rows matched on the device's DeviceCode and a literal LevelID. Most
 * methods return deferred queries over the one shared context, and several build on each other:
 * jobs can depend on the department filter, phases on jobs, and cost codes on both jobs and
 * phases. Each method catches exceptions, logs them under its own label and returns an empty
 * in-memory queryable.
 */
namespace ALSARA.Data.Helpers
{
    using ALSARA.Data.Contracts.Helpers;
    using ALSARA.ORM;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Its only state is the injected context and logger, so every call queries the current
    /// database through the same context.
    /// </summary>
    public class FilterHelpers : IFilterHelpers
    {                   
		private readonly ILogger _logger;
		private readonly ALSARAContext _context;

		public FilterHelpers(ALSARAContext context, ILogger logger)
        {                        
			_context = context;
			_logger = logger;
		}

		/// <summary>
		/// Most branches return a deferred query, so the catch below only covers errors raised
		/// while the query is built; errors raised when the caller enumerates it reach the caller.
		/// </summary>
		public IQueryable<Data_Employee_T> FilterEmployees(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Employee_T> employees;

            try
            {
                // Every branch starts from active employees only.
                employees = _context.Data_Employee_T.Where(x => x.Active);

                // Department codes "200" and "300" excluded here are the same codes
                // FilterEquipment and FilterMaterials select, so those rows are kept out of this
                // list.
                if (settings.Level1All)//All Employees
                {
                    return employees.Where(x => x.HomeDepartment != "200" &&
                                                x.HomeDepartment != "300" &&
                                                x.HomeDepartment != "400");
                }
                else if (settings.Level1AllFromLevel2.HasValue)
                {
                    if (settings.Level1AllFromLevel2.Value)//All Employees From Level 2
                    {
                        // FilterDepartments returns a query, so it becomes a subquery of the
                        // filter below rather than being run here.
                        IQueryable<Data_Department_T> depts = this.FilterDepartments(settings);
                        return employees.Where(e => e.HomeDepartment != null && depts.Any(x => x.DepartmentCode == e.HomeDepartment));
                    }
                    else//All Employees from Level 2 EMPLOYEES
                    {
                        // Level rows with LevelID "E" for this device list the allowed EmployeeIDs
                        // in LevelCode.
                        IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "E" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                        return employees.Where(e => e.EmployeeID != null &&
                                                    levels.Any(x => x.LevelCode == e.EmployeeID));
                    }
                }
                else
                {
                    return employees.Where(x => x.HomeDepartment != "200" && 
                                                x.HomeDepartment != "300" && 
                                                x.HomeDepartment != "400");
                }                
            }
            catch (Exception ex)
            {                
				_logger.AddEntry("FilterEmployees", ex);
			}
            // Reached only after a logged exception; callers get an empty sequence instead of
            // null.
            return new List<Data_Employee_T>().AsQueryable();
        }

        /// <summary>
        /// Despite the return type, this selects active employees whose HomeDepartment is "200".
        /// SyncAllEquipment returns all of them; otherwise only those whose EmployeeID is a
        /// LevelCode in this device's "EQUIP" level rows. For example, with level codes "A1" and
        /// "B2", only employees "A1" and "B2" from department "200" come back.
        /// </summary>
        public IQueryable<Data_Employee_T> FilterEquipment(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Employee_T> employees;

            try
            {
                employees = _context.Data_Employee_T.Where(x => x.Active && x.HomeDepartment == "200");

                if (settings.SyncAllEquipment)//All Employees
                {
                    return employees;
                }
                else
                {
                    IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "EQUIP" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                    return employees.Where(e => e.EmployeeID != null &&
                                                levels.Any(x => x.LevelCode == e.EmployeeID));

                }                

            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterEquipment", ex);
			}

            return new List<Data_Employee_T>().AsQueryable();
        }

        /// <summary>
        /// Same shape as FilterEquipment but for department "300", the SyncAllMaterials flag and
        /// level rows with LevelID "MATS".
        /// </summary>
        public IQueryable<Data_Employee_T> FilterMaterials(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Employee_T> employees;

            try
            {
                employees = _context.Data_Employee_T.Where(x => x.Active && x.HomeDepartment == "300");

                if (settings.SyncAllMaterials)//All Employees
                {
                    return employees;
                }
                else
                {
                    IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "MATS" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                    return employees.Where(e => e.EmployeeID != null &&
                                                levels.Any(x => x.LevelCode == e.EmployeeID));

                }                
            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterMaterials", ex);
			}

            return new List<Data_Employee_T>().AsQueryable();
        }

        /// <summary>
        /// No Active filter is applied to departments. Level2All returns the whole table; otherwise
        /// departments are kept only when their non-null DepartmentCode appears as a LevelCode in
        /// this device's "D" level rows. FilterEmployees and FilterJobs reuse this result.
        /// </summary>
        public IQueryable<Data_Department_T> FilterDepartments(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Department_T> depts;

            try
            {
                depts = _context.Data_Department_T;

                if (settings.Level2All)//All Departments
                {
                    return depts;
                }
                else
                {

                    IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "D" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                    return depts.Where(d => d.DepartmentCode != null &&
                                            levels.Any(x => x.LevelCode == d.DepartmentCode));

                }
                    
            }
            catch (Exception ex)
            {                
				_logger.AddEntry("FilterDepartments", ex);
			}

            return new List<Data_Department_T>().AsQueryable();
        }

        public IQueryable<Data_Job_T> FilterJobs(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Job_T> jobs;

            try
            {
                // A job counts as active only when JActive is non-null and true; a null JActive
                // excludes it.
                jobs = _context.Data_Job_T.Where(x => x.JActive.HasValue && x.JActive.Value);

                if (settings.Level3All)//All Jobs
                {
                    return jobs;
                }
                else if (settings.Level3AllFromLevel2.HasValue)
                {
                    if (settings.Level3AllFromLevel2.Value)//All Child Jobs of Level 2 Department List
                    {
                        var depts = this.FilterDepartments(settings);
                        // First tries to link jobs to the filtered departments through DeptOther1
                        // holding a JobCode.
                        var departmentJobs = jobs.Where(j => depts.Any(x => x.DeptOther1 == j.JobCode));
                        
                        if (departmentJobs.Any())
                        {
                            return departmentJobs;
                        }
                        else//Check if jobs code with "," 
                        {
                            // Fallback when no department links by DeptOther1. Every active job is
                            // loaded into memory and its JGLCode is compared, trimmed, with each
                            // department's trimmed DepartmentCode, either as a whole or piece by
                            // piece when it holds commas. For example, a JGLCode of " 10, 20"
                            // against department "20" splits into " 10" and " 20", and the second
                            // piece matches.
                            var listJobs = new List<Data_Job_T>();
                            //seek on jobs table for jobcode with ','
                            foreach (var job in jobs.ToList())
                            {
                                // depts is a query, so each pass of the outer loop enumerates it
                                // against the database again.
                                foreach (var dept in depts)
                                {

                                    if (job.JGLCode != null)
                                    {
                                        var code = job.JGLCode;

                                        if (code.Contains(','))
                                        {
                                            var codePieces = code.Split(',');
                                            // The Where is evaluated lazily, so once the job is
                                            // added, the Contains check filters out later matching
                                            // pieces. Each job is listed once even when several
                                            // pieces or departments match.
                                            foreach (var codePiece in codePieces.Where(
                                                                        piece => piece.Trim() == dept.DepartmentCode.Trim()
                                                                        && !listJobs.Contains(job)))
                                            {
                                                listJobs.Add(job);
                                            }

                                        }
                                        else
                                        {
                                            // The Contains check compares references. That works
                                            // because each job instance comes from the single
                                            // ToList above, so the same object is seen for every
                                            // department.
                                            if (code.Trim() == dept.DepartmentCode.Trim() && !listJobs.Contains(job))
                                            {
                                                listJobs.Add(job);
                                            }
                                        }
                                    }


                                }

                            }

                            // Returned as a database query over the matched ids, so callers can
                            // compose it into their own queries.
                            var listJobIds = listJobs.Select(j => j.JobID).ToList();
                            return jobs.Where(j => listJobIds.Contains(j.JobID));
                        }

                    }
                    else//All Jobs from Level 3 JOBS
                    {
                        IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "J" && 
                                                                                              x.DeviceCode == settings.DeviceCode);
                        // Jobs whose JobCode appears as a LevelCode in this device's "J" level
                        // rows.
                        return jobs.Where(j => levels.Any(x => x.LevelCode == j.JobCode));
                    }                     
                }
                else
                {
                    return jobs;
                }                

            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterJobs", ex);
			}

            return new List<Data_Job_T>().AsQueryable();
        }

        /// <summary>
        /// Phases carry no active filter. Level4All returns them all. Otherwise Level4Related
        /// decides between phases belonging to the filtered jobs and phases listed for the device.
        /// </summary>
        public IQueryable<Data_Phase_T> FilterPhases(Data_MobileDevice_T settings)
        {
            IQueryable<Data_Phase_T> phases;

            try
            {
                phases = _context.Data_Phase_T;

                if (settings.Level4All)//ALL Phases
                {
                    return phases;
                }
                else
                {
                    if (settings.Level4Related)//All Phases Related to Level3 JOBS
                    {
                        // Reuses the full job selection, including its branches on Level3All and
                        // Level3AllFromLevel2, and matches each phase's Job against JobID.
                        var jobs = FilterJobs(settings);
                        return phases.Where(p => jobs.Any(j => j.JobID == p.Job));
                    }
                    else//All Phases from Level 4 PHASES
                    {
                        IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "P" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                        // Phases whose PhaseCode appears as a LevelCode in this device's "P" level
                        // rows.
                        return phases.Where(p => levels.Any(x => x.LevelCode == p.PhaseCode));
                    }
                }                
            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterPhases", ex);
			}

            return new List<Data_Phase_T>().AsQueryable();
        }

        /// <summary>
        /// Only active cost codes are considered. Level5All returns them all; otherwise
        /// Level5Related chooses between the related filter and the device's own "C" level list.
        /// </summary>
        public IQueryable<Data_CostCode_T> FilterCostCodes(Data_MobileDevice_T settings)
        {
            IQueryable<Data_CostCode_T> costcodes;
            try
            {
                costcodes = _context.Data_CostCode_T.Where(x => x.Active);

                if (settings.Level5All)//All CostCodes
                {
                    return costcodes;
                }
                else
                {
                    if (settings.Level5Related)//All CostCodes Related to Level3 JOBS and Level 4 PHASES
                    {
                        // FilterPhases may call FilterJobs again when Level4Related is set, so the
                        // job filter can be built twice.
                        var jobs = FilterJobs(settings);
                        var phases = FilterPhases(settings);
                        // The two conditions are joined with OR. A cost code is kept when its Job
                        // matches a filtered job or its PhaseID matches a filtered phase, even if
                        // it matches only one of them.
                        return costcodes.Where(cc => jobs.Any(j => j.JobID == cc.Job) ||
                                                     phases.Any(p => p.PhaseID == cc.PhaseID));
                    }
                    else//All CostCodes from Level 5 COSTCODES
                    {
                        IQueryable<Data_MobileLevels_T> levels = _context.Data_MobileLevels_T.Where(x => x.LevelID == "C" &&
                                                                                              x.DeviceCode == settings.DeviceCode);
                        // Cost codes whose CostCode appears as a LevelCode in this device's "C"
                        // level rows.
                        return costcodes.Where(c => levels.Any(x => x.LevelCode == c.CostCode));
                    }
                }                

            }
            catch (Exception ex)
            {                
				_logger.AddEntry("FilterCostCodes", ex);
			}

            return new List<Data_CostCode_T>().AsQueryable();
        }

        /// <summary>
        /// Collapses phases that share a PhaseCode into one row per code. No ordering is applied,
        /// so which row of a group is kept is not fixed. For example, three phases with code "A"
        /// under different jobs become one.
        /// </summary>
        public IQueryable<Data_Phase_T> FilterDistinctPhaseCodes(IQueryable<Data_Phase_T> phases)
        {
            try
            {
                var distinct_phases = phases.GroupBy(c => c.PhaseCode)
                                            .Select(g => g.First());
                return distinct_phases;

            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterDistinctPhaseCodes", ex);
			}

            return new List<Data_Phase_T>().AsQueryable();
        }

        /// <summary>
        /// Same grouping as FilterDistinctPhaseCodes, keyed on CostCode.
        /// </summary>
        public IQueryable<Data_CostCode_T> FilterDistinctCostCodes(IQueryable<Data_CostCode_T> costcodes)
        {
            try
            {
                var distinct_costcodes = costcodes.GroupBy(c => c.CostCode)
                                            .Select(g => g.First());
                return distinct_costcodes;

            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterDistinctPhaseCodes", ex);
			}

            return new List<Data_CostCode_T>().AsQueryable();
        }

        /// <summary>
        /// Unlike the filters above, this one runs its queries immediately and returns an in-memory
        /// list, so any database error is caught and logged here. A null or empty employeeId yields
        /// an empty result.
        /// </summary>
        public IQueryable<Data_ReqHeader_T> FilterWorkOrders(string employeeId)
        {
            List<Data_ReqHeader_T> list = new List<Data_ReqHeader_T>();
            try
            {
                if (!string.IsNullOrEmpty(employeeId))
                {
                    // Collects the Job values of time cards with PunchType "WO" and Level9 "C".
                    // Headers whose ReqNumber appears in this list are left out below.
                    var closedWorkOrders = _context.Data_TimeCards_T.Where(x => x.PunchType == "WO" &&
                                                                                x.Level9 == "C").Select(x => x.Job).Distinct().ToList();

                    // The remaining headers are loaded into memory so the technician checks below
                    // run in C#.
                    var headers = _context.Data_ReqHeader_T.Where(x => 
                                                                  !closedWorkOrders.Contains(x.ReqNumber)).ToList();

                    foreach (var item in headers)
                    {
                        // A header is kept when it belongs to this employee or has no technician.
                        // With employeeId "E1", headers with TechnicianRef "E1", null and "  " are
                        // kept and "E2" is dropped.
                        if (item.TechnicianRef == employeeId)
                        {
                            list.Add(item);
                        }
                        else if (item.TechnicianRef == null)
                        {
                            list.Add(item);
                        }
                        else if (string.IsNullOrEmpty(item.TechnicianRef.Trim()))
                        {
                            list.Add(item);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterReqHeaderTs", ex);
			}
            return list.AsQueryable();
        }

        /// <summary>
        /// Returns the detail rows of the headers FilterWorkOrders selects for this employee. The
        /// returned query is deferred, so errors raised when it is enumerated reach the caller.
        /// </summary>
        public IQueryable<Data_ReqDetail_T> FilterWorkOrderDetails(string employeeId)
        {
            IQueryable<Data_ReqDetail_T> details = new List<Data_ReqDetail_T>().AsQueryable();
            try
            {
                if (!string.IsNullOrEmpty(employeeId))
                {
                    var headers = FilterWorkOrders(employeeId);
                    if (headers.Any())
                    {
                        // Header ids are gathered in memory as nullable ints so the detail query
                        // can test ReqHeaderID against the list.
                        var headerIds = headers.Select(y => (int?)y.ReqHeaderID).ToList();
                        details = _context.Data_ReqDetail_T.Where(x => headerIds.Contains(x.ReqHeaderID));
                    }
                }
            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterReqDetailsTs", ex);
			}

            return details;
        }

        /// <summary>
        /// Returns time cards whose Job equals the ReqNumber of a work order visible to this
        /// employee. This is the same Job-to-ReqNumber link used to find the excluded work orders.
        /// </summary>
        public IQueryable<Data_TimeCards_T> FilterWorkOrderTimeCards(string employeeId)
        {
            IQueryable<Data_TimeCards_T> timeCards = new List<Data_TimeCards_T>().AsQueryable();
            try
            {
                if (!string.IsNullOrEmpty(employeeId))
                {

                    var headers = FilterWorkOrders(employeeId);
                    if (headers.Any())
                    {
                        var closedWorkOrders = _context.Data_TimeCards_T.Where(x => x.PunchType == "WO" &&
                                                                                   x.Level9 == "C").Select(x => x.Job).Distinct().ToList();

                        // Distinct keeps each ReqNumber once in the list sent to the time card
                        // query.
                        List<string> reqNumbers = headers.Where(h => !closedWorkOrders.Contains(h.ReqNumber)).Select(x => x.ReqNumber).Distinct().ToList();
                        timeCards = _context.Data_TimeCards_T.Where(x => reqNumbers.Contains(x.Job));
                    }

                }
            }
            catch (Exception ex)
            {
				_logger.AddEntry("FilterReqDetailsTs", ex);
			}

            return timeCards;
        }
        
    }
}
