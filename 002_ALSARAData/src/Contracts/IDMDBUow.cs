/*
 * Declares the unit of work for the main database. One object exposes every table repository as a
 * property, alongside Commit, raw SQL reading, logging and authentication. Generic IRepository
 * properties cover tables with no special queries. The named repository interfaces add filtered or
 * domain-specific calls.
 */
using System.Data;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts
{
    public interface IDMDBUow
    {
        /// <summary>
        /// No repository interface in this set declares a save call, so Commit is the only save
        /// step offered.
        /// </summary>
        void Commit();
        void Log(string text);
        /// <summary>
        /// Runs raw SQL text outside the repositories and returns an IDataReader.
        /// </summary>
        IDataReader GetDataReader(string sql);
        ILogger Logger();
        bool Authenticate(string key, string token);

        #region Interface Repositories


        IDataEmployeeTRepository Employees { get; }
        IDataDepartmentTRepository Departments { get; }
        IDataJobTRepository Jobs { get; }
        IDataPhaseTRepository Phases { get; }
        IDataCostCodeTRepository CostCodes { get; }
        IRepository<Data_Level7_T> Level7s { get; }
        IRepository<Data_Level8_T> Level8s { get; }
        IRepository<Data_Vendor_T> Vendors { get; }
        IRepository<Data_Division_T> Divisions { get; }
        IRepository<DMSystem_Level0> Level0s { get; }

        IDataGpsLocationsTRepository GpsLocations { get; }
        IRepository<Data_MobileLogs_T> Logs { get; }
        /// <summary>
        /// SecurityTokens, UserSettings and Labels use interfaces that do not extend IRepository,
        /// so they offer only their own calls.
        /// </summary>
        ISecurityTokensRepository SecurityTokens { get; }
        IRepository<Settings_Users_T> SettingsUsers { get; }
        IDataTimeCardsTRepository TimeCards { get; }
        ICalculatedTotalsTRepository CalculatedTotals { get; }

        IDataMobileDeviceTRepository UserSettings { get; }

        IRepository<Data_MobileLevels_T> UserLevels { get; }

        IRepository<Data_PayType_T> PayTypes { get; }

        IDataLabelTRepository Labels { get; }

        ITimeSupDataTRepository TimeData { get; }
        IRepository<TimeSup_Period_T> TimePeriods { get; }
        IRepository<Data_AutoLunchGroups_T> AutoLunchGroups { get; }
        IRepository<Data_ScheduleAssignments_T> ScheduleAssignments { get; }
        IDmSystemOptionsAppsRepository AppOptions { get; }
        IRepository<DMSystem_Reports_Item> ReportItems { get; }

        IWorkOrderRepository WorkOrders { get; }
        IWorkOrderDetailsRepository WorkOrderDetails { get; }

        IDataImagesTRepository Images { get; }

        IRepository<Data_GlobalOptions_T> GlobalOptions { get; }

        #endregion

        void FilterTimeCards(string key, string token);
    }
}
