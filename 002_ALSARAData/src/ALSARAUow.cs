/*
 * Gives callers one database context shared by a set of helpers and repositories, so whatever any
 * repository changes is saved together by Commit. The constructor builds every helper on that
 * context and packs them into a RequirementHelpers object, which each repository receives. Most
 * repository properties build a new repository on every read. TimeCards is created once and kept,
 * so the filters that FilterTimeCards works out from the company payroll day and the caller's
 * filtered lookups stay on it for later reads. GetDataReader opens its own connection rather than
 * using the context's.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web.Helpers;

using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.Data.Helpers;
using ALSARA.Data.Models;
using ALSARA.Data.Repositories;
using ALSARA.ORM;

using Newtonsoft.Json;

namespace ALSARA.Data
{
    public class ALSARAUow : IDMDBUow
    {
        /// <summary>
        /// The one context handed to every helper and repository, so Commit saves whatever any of
        /// them has tracked.
        /// </summary>
        private readonly ALSARAContext _dbContext;
        private readonly ILogger _logger;
        private readonly ISecurityTokenHelpers _securityTokenHelper;
        private readonly ISecurityHelper _securityHelper;
        private readonly ISettingsHelpers _settingsHelper;
        private readonly INotificationHelpers _notificationHelpers;

        private readonly FilterHelpers _filtersHelpers;

        private readonly RequirementHelpers _requirements;

        /// <summary>
        /// Filled the first time TimeCards is read; it is the only repository this class keeps
        /// between reads.
        /// </summary>
        private IDataTimeCardsTRepository _timeCards;

        /// <summary>
        /// Each helper is built after the helpers it takes as arguments: SecurityHelper needs the
        /// token helper and logger, and NotificationHelpers needs the logger and settings helper.
        /// </summary>
        public ALSARAUow()
        {
            _dbContext = new ALSARAContext();
            _logger = new Logger(_dbContext);
            _securityTokenHelper = new SecurityTokenHelpers(_dbContext);
            _securityHelper = new SecurityHelper(_dbContext, _securityTokenHelper, _logger);
            _settingsHelper = new SettingsHelpers(_dbContext);
            _notificationHelpers = new NotificationHelpers(_dbContext, _logger, _settingsHelper);
            _filtersHelpers = new FilterHelpers(_dbContext, _logger);
            // Groups every shared helper so each repository below receives them all through one
            // constructor argument.
            _requirements = new RequirementHelpers
                            {
                                ALSARAContext = _dbContext,
                                FiltersHelpers = _filtersHelpers,
                                Logger = _logger,
                                NotificationHelpers = _notificationHelpers,
                                SecurityHelper = _securityHelper,
                                SecurityTokenHelper = _securityTokenHelper,
                                SettingsHelper = _settingsHelper
                            };
        }

        public void Log(string text)
        {
            _logger.AddEntry(text);
        }

        #region Repositories
        /// <summary>
        /// Each read constructs a new repository over the shared context, so nothing set on one
        /// instance carries over to the next read.
        /// </summary>
        public IDataEmployeeTRepository Employees
        {
            get { return new DataEmployeeTRepository(_requirements); }
        }

        public IDataDepartmentTRepository Departments
        {
            get { return new DataDepartmentTRepository(_requirements); }
        }

        public IDataJobTRepository Jobs
        {
            get { return new DataJobTRepository(_requirements); }
        }

        public IDataPhaseTRepository Phases
        {
            get { return new DataPhaseTRepository(_requirements); }
        }

        public IDataCostCodeTRepository CostCodes
        {
            get { return new DataCostCodeTRepository(_requirements); }
        }

        /// <summary>
        /// The generic Repository&lt;T&gt; is used for tables that have no specialised repository
        /// type here.
        /// </summary>
        public IRepository<Data_Level7_T> Level7s
        {
            get { return new Repository<Data_Level7_T>(_requirements); }
        }

        public IRepository<Data_Level8_T> Level8s
        {
            get { return new Repository<Data_Level8_T>(_requirements); }
        }

        public IRepository<Data_Vendor_T> Vendors
        {
            get { return new Repository<Data_Vendor_T>(_requirements); }
        }

        public IRepository<Data_Division_T> Divisions
        {
            get { return new Repository<Data_Division_T>(_requirements); }
        }

        public IRepository<DMSystem_Level0> Level0s
        {
            get { return new Repository<DMSystem_Level0>(_requirements); }
        }

        public IDataGpsLocationsTRepository GpsLocations
        {
            get { return new DataGpsLocationsTRepository(_requirements); }
        }

        public ISecurityTokensRepository SecurityTokens
        {
            get { return new SecurityTokensRepository(_requirements); }
        }

        public IRepository<Settings_Users_T> SettingsUsers
        {
            get { return new Repository<Settings_Users_T>(_requirements); }
        }

        public IDataLabelTRepository Labels
        {
            get { return new DataLabelTRepository(_requirements); }
        }

        public IRepository<Data_MobileLogs_T> Logs
        {
            get { return new Repository<Data_MobileLogs_T>(_requirements); }
        }

        public IRepository<Data_PayType_T> PayTypes
        {
            get { return new Repository<Data_PayType_T>(_requirements); }
        }

        public IDataTimeCardsTRepository TimeCards
        {
            // One instance per unit of work, so filters set by FilterTimeCards are seen by a later
            // read of this property.
            get { return _timeCards ?? (_timeCards = new DataTimeCardsTRepository(_requirements)); }
        }

        public ICalculatedTotalsTRepository CalculatedTotals
        {
            get { return new CalculatedTotalsTRepository(_requirements); }
        }

        public ITimeSupDataTRepository TimeData
        {
            get { return new TimeSupDataTRepository(_requirements); }
        }

        public IRepository<TimeSup_Period_T> TimePeriods
        {
            get { return new Repository<TimeSup_Period_T>(_requirements); }
        }

        public IDataMobileDeviceTRepository UserSettings
        {
            get { return new DataMobileDeviceTRepository(_requirements); }
        }

        public IRepository<Data_MobileLevels_T> UserLevels
        {
            get { return new Repository<Data_MobileLevels_T>(_requirements); }
        }

        public IRepository<Data_AutoLunchGroups_T> AutoLunchGroups
        {
            get { return new Repository<Data_AutoLunchGroups_T>(_requirements); }
        }

        public IRepository<Data_ScheduleAssignments_T> ScheduleAssignments
        {
            get { return new Repository<Data_ScheduleAssignments_T>(_requirements); }
        }

        public IDmSystemOptionsAppsRepository AppOptions
        {
            get { return new DmSystemOptionsAppsRepository(_requirements); }
        }

        public IRepository<DMSystem_Reports_Item> ReportItems
        {
            get { return new Repository<DMSystem_Reports_Item>(_requirements); }
        }

        public IWorkOrderRepository WorkOrders
        {
            get { return new WorkOrdersRepository(_requirements); }
        }


        public IWorkOrderDetailsRepository WorkOrderDetails
        {
            get { return new WorkOrderDetailsRepository(_requirements); }
        }

        public IDataImagesTRepository Images
        {
            get { return new DataImagesTRepository(_requirements); }
        }

        public IRepository<Data_GlobalOptions_T> GlobalOptions
        {
            get { return new Repository<Data_GlobalOptions_T>(_requirements); }
        }
        #endregion

        /// <summary>
        /// Save errors are logged, then rethrown to the caller.
        /// </summary>
        public void Commit()
        {
            try
            {
                _dbContext.SaveChanges();
            }
            catch (Exception e)
            {
                _logger.AddEntry("Commit Error", e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Disposes the context.
        /// </summary>
        public void Dispose()
        {
            _dbContext.Dispose();
            Dispose(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the context when called from Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (_dbContext != null)
                {
                    _dbContext.Dispose(); // Dispose unmanaged resources.
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a reference to the logger.
        /// </summary>
        /// <returns></returns>
        public ILogger Logger()
        {
            return _logger;
        }

        /// <summary>
        /// Runs an abstract query and returns the result in a datareader.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public IDataReader GetDataReader(string sql)
        {
            // Builds a new connection of the same provider type through its parameterless
            // constructor and copies the context's connection string, so the reader does not use
            // the context's own connection.
            var conn = (DbConnection)Activator.CreateInstance(_dbContext.Database.Connection.GetType());
            conn.ConnectionString = _dbContext.Database.Connection.ConnectionString;

            // A newly created connection starts closed, so this opens it.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            var command = conn.CreateCommand();
            command.CommandText = sql;

            // CloseConnection ties the connection's life to the reader, so the caller must dispose
            // the reader to release it; a failed query closes it here.
            try
            {
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        public bool Authenticate(string key, string token)
        {
            // Passes straight through to the shared SecurityHelper.
            return _securityHelper.Authenticate(key, token);
        }

        public void FilterTimeCards(string key, string token)
        {
            // This default covers the case with no company row or no payroll start day: the seven
            // days up to now, keeping the current time of day.
            DateTime begin = DateTime.Now.AddDays(-7);

            // Only the first company row returned is used.
            Company_T company = _dbContext.Company_T.FirstOrDefault();

            //if a company record exists set the begin date based on payroll date
            if (company != null)
            {
                var payrollDay = company.PayrollStartDay;
                if (payrollDay != null)
                {
                    int daysFromLast = 0;
                    // Sets daysFromLast to the DayOfWeek number of today; Sunday matches no case
                    // and stays 0, which is its DayOfWeek number.
                    switch (DateTime.Now.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            daysFromLast = 1;
                            break;
                        case DayOfWeek.Tuesday:
                            daysFromLast = 2;
                            break;
                        case DayOfWeek.Wednesday:
                            daysFromLast = 3;
                            break;
                        case DayOfWeek.Thursday:
                            daysFromLast = 4;
                            break;
                        case DayOfWeek.Friday:
                            daysFromLast = 5;
                            break;
                        case DayOfWeek.Saturday:
                            daysFromLast = 6;
                            break;
                    }
                    // Example: today Thursday (4), payroll day 1 gives 3, so the start was three
                    // days ago; when the payroll day falls later in the week it was last week.
                    int daysToPayrollStart = daysFromLast - payrollDay.Value;
                    // A result of zero or less is moved back a week. For example, if today is
                    // Monday (1) and the payroll day is 1, then 0 becomes 7, so today's start
                    // counts as a week ago. If today is Tuesday (2) and the payroll day is 5, then
                    // -3 becomes 4, which is last Friday.
                    if (daysToPayrollStart <= 0)
                    {
                        daysToPayrollStart += 7;
                    }

                    // The window starts one more week before the most recent payroll start and
                    // keeps the current time of day. For example, on Thursday with payroll day 1,
                    // the start is 3 + 7 = 10 days back, the Monday of the previous week.
                    begin = DateTime.Now;
                    begin = begin.AddDays(-daysToPayrollStart);
                    begin = begin.AddDays(-7);
                }
            }

            //get departments
            var departments = Departments.GetFilteredResults(key, token).ToList();
            //get jobs
            var jobs = Jobs.GetFilteredResults(key, token).ToList();
            //get phases
            var phases = Phases.GetFilteredResults(key, token).ToList();
            //get cost codes
            var costCodes = CostCodes.GetFilteredResults(key, token).ToList();
            //get employees
            var employees = Employees.GetFilteredResults(key, token).ToList();

            // The departments list is used for both Departments and HomeDepartments. PeriodEnd is
            // midnight at the start of tomorrow, so all of today falls inside the window.
            TimeCardFilters timeCardFilters = new TimeCardFilters
                                              {
                                                 EmployeeIds = employees.Select(x => x.EmployeeID).ToList(),
                                                 CostCodes = costCodes,
                                                 Departments = departments,
                                                 HomeDepartments = departments,
                                                 Jobs = jobs,
                                                 Phases = phases,
                                                 PeriodBegin = begin,
                                                 PeriodEnd = DateTime.Now.AddDays(1).Date
                                              };

            // The filters are stored on the kept TimeCards instance, so later reads of TimeCards
            // on this unit of work see them.
            TimeCards.SetTimeCardFilters(timeCardFilters);
        }
    }
}
