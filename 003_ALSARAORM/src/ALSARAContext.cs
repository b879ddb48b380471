/*
 * Entity Framework context that exposes each mapped table as a DbSet and sends every save through
 * a date-clamping pass first. The model is expected to come from mapping metadata named in the
 * connection string, so OnModelCreating refuses to build one by convention. SaveChanges walks the
 * tracked entries that are not being deleted and moves any DateTime outside the SQL Server
 * datetime range onto that range's first or last day, keeping the time of day. It then hands off
 * to the base save. A context made with the parameterless constructor does not lazy-load
 * navigation properties.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlTypes;
using System.Linq;
using ALSARA.ORM.Contracts;

namespace ALSARA.ORM
{
    public class ALSARAContext : DbContext, ALSARA.ORM.Contracts.IDMDBContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework read the connection string called ALSARAContext
        /// from the application configuration file. Without that prefix, the text would be treated
        /// as a connection string or a database name.
        /// </summary>
        public ALSARAContext()
            : base("name=ALSARAContext")
        {
            // With lazy loading off, navigation properties such as Data_CostCode_T on a time card
            // stay null unless loaded explicitly, for example with Include.
            this.Configuration.LazyLoadingEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this only when it builds the model from code conventions.
            // Throwing here makes such a context fail at first use, so the connection string must
            // carry the mapping metadata.
            throw new UnintentionalCodeFirstException();
        }


        #region ORIGINAL ALSARA ENTITIES

        /// <summary>
        /// Each set is named after its entity type, and every set reaches the same SaveChanges
        /// override below.
        /// </summary>
        public DbSet<Data_CostCode_T> Data_CostCode_T { get; set; }
        public DbSet<Data_Department_T> Data_Department_T { get; set; }
        public DbSet<Data_Employee_T> Data_Employee_T { get; set; }
        public DbSet<Data_GPSLocations_T> Data_GPSLocations_T { get; set; }
        public DbSet<Data_Job_T> Data_Job_T { get; set; }
        public DbSet<Data_Label_T> Data_Label_T { get; set; }
        public DbSet<Data_MobileDevice_T> Data_MobileDevice_T { get; set; }
        public DbSet<Data_MobileLevels_T> Data_MobileLevels_T { get; set; }
        public DbSet<Data_MobileLogs_T> Data_MobileLogs_T { get; set; }
        public DbSet<Data_PayType_T> Data_PayType_T { get; set; }
        public DbSet<Data_Phase_T> Data_Phase_T { get; set; }
        public DbSet<Security_Tokens_T> Security_Tokens_T { get; set; }
        public DbSet<Settings_Users_T> Settings_Users_T { get; set; }
        public DbSet<TimeSup_Data_T> TimeSup_Data_T { get; set; }
        public DbSet<TimeSup_Period_T> TimeSup_Period_T { get; set; }
        public DbSet<Data_AutoLunchGroups_T> Data_AutoLunchGroups_T { get; set; }
        public DbSet<Data_GlobalOptions_T> Data_GlobalOptions_T { get; set; }
        public DbSet<Data_Log_Notifications_T> Data_Log_Notifications_T { get; set; }
        public DbSet<Data_LocalLogs_T> Data_LocalLogs_T { get; set; }
        public DbSet<Data_PremiumPolicy_T> Data_PremiumPolicy_T { get; set; }
        public DbSet<Data_Schedule_T> Data_Schedule_T { get; set; }
        public DbSet<Data_TimeCards_T> Data_TimeCards_T { get; set; }
        public DbSet<CalculatedTotals_T> CalculatedTotals_T { get; set; }
        public DbSet<Data_PremiumPolicyMinHours_T> Data_PremiumPolicyMinHours_T { get; set; }
        public DbSet<Data_Features_T> Data_Features_T { get; set; }
        public DbSet<Company_T> Company_T { get; set; }
        public DbSet<Data_Division_T> Data_Division_T { get; set; }
        public DbSet<Data_Shifts_T> Data_Shifts_T { get; set; }
        public DbSet<Data_Other_T> Data_Other_T { get; set; }
        public DbSet<Data_ScheduleAssignments_T> Data_ScheduleAssignments_T { get; set; }
        public DbSet<Data_EmployeeImages_T> Data_EmployeeImages_T { get; set; }
        public DbSet<DMSystem_Options_Apps> DMSystem_Options_Apps { get; set; }
        public DbSet<Data_Level7_T> Data_Level7_T { get; set; }
        public DbSet<DMSystem_Versions> DMSystem_Versions { get; set; }
        public DbSet<DMSystem_Level0> DMSystem_Level0 { get; set; }
        public DbSet<DMSystem_Level1> DMSystem_Level1 { get; set; }
        public DbSet<DMSystem_Level2> DMSystem_Level2 { get; set; }
        public DbSet<DMSystem_Level3> DMSystem_Level3 { get; set; }
        public DbSet<DMSystem_Level4> DMSystem_Level4 { get; set; }
        public DbSet<DMSystem_Level5> DMSystem_Level5 { get; set; }
        public DbSet<DMSystem_Level6> DMSystem_Level6 { get; set; }
        public DbSet<DMSystem_Level7> DMSystem_Level7 { get; set; }
        public DbSet<DMSystem_Level8> DMSystem_Level8 { get; set; }
        public DbSet<DMSystem_Level9> DMSystem_Level9 { get; set; }
        public DbSet<Data_TimeCardsDeleted_T> Data_TimeCardsDeleted_T { get; set; }
        public DbSet<DMSystem_Logs> DMSystem_Logs { get; set; }
        public DbSet<DMSystem_Reports_Item> DMSystem_Reports_Item { get; set; }
        public DbSet<Data_TimeCardsRejected_T> Data_TimeCardsRejected_T { get; set; }
        public DbSet<DMSystem_Resources_Employees_HoursAllowed> DMSystem_Resources_Employees_HoursAllowed { get; set; }
        public DbSet<Data_Gobals_T> Data_Gobals_T { get; set; }
        public DbSet<Data_CraftBilling_T> Data_CraftBilling_T { get; set; }
        public DbSet<Daily_PayType_T> Daily_PayType_T { get; set; }
        public DbSet<Data_EmpClassRate_T> Data_EmpClassRate_T { get; set; }
        public DbSet<Data_TimeCardsAudit_T> Data_TimeCardsAudit_T { get; set; }
        public DbSet<Data_Images_T> Data_Images_T { get; set; }
        public DbSet<Data_ReqDetail_T> Data_ReqDetail_T { get; set; }
        public DbSet<Data_ReqHeader_T> Data_ReqHeader_T { get; set; }
        public DbSet<Data_Vendor_T> Data_Vendor_T { get; set; }
        public DbSet<Daily_ColumnData_T> Daily_ColumnData_T { get; set; }
        public DbSet<Daily_Columns_T> Daily_Columns_T { get; set; }

        public DbSet<Daily_Equip_T> Daily_Equip_T { get; set; }
        public DbSet<Daily_Labor_T> Daily_Labor_T { get; set; }
        public DbSet<Daily_Materials_T> Daily_Materials_T { get; set; }
        public DbSet<Daily_Report_T> Daily_Report_T { get; set; }
        public DbSet<Daily_Work_T> Daily_Work_T { get; set; }
        public DbSet<Data_OtherA_T> Data_OtherA_T { get; set; }
        public DbSet<Data_OtherB_T> Data_OtherB_T { get; set; }
        public DbSet<Data_OtherC_T> Data_OtherC_T { get; set; }
        public DbSet<Data_OtherD_T> Data_OtherD_T { get; set; }
        public DbSet<Data_OtherE_T> Data_OtherE_T { get; set; }
        public DbSet<Data_OtherF_T> Data_OtherF_T { get; set; }
        public DbSet<DMSystem_TimeZones> DMSystem_TimeZones { get; set; }
        public DbSet<Data_Level8_T> Data_Level8_T { get; set; }
        public DbSet<Data_PODetail_T> Data_PODetail_T { get; set; }
        public DbSet<Data_POHeader_T> Data_POHeader_T { get; set; }

        #endregion

        /// <summary>
        /// Accepts a connection string or a "name=" reference, which must still lead to mapping
        /// metadata or OnModelCreating throws. Unlike the parameterless constructor, this one
        /// leaves lazy loading at its default.
        /// </summary>
        public ALSARAContext(string connString)
            : base(connString)
        {

        }

        /// <summary>
        /// Clamps dates before the base save runs, so out-of-range DateTime values are adjusted in
        /// memory before SQL Server can reject them. The return value is the base count of written
        /// entries.
        /// </summary>
        public override int SaveChanges()
        {
            UpdateDates();
            return base.SaveChanges();
        }

        private void UpdateDates()
        {
            // see http://stackoverflow.com/questions/4383317/entityframework-datetime-fields-too-large-for-sql-server
            try
            {
                // Includes Added, Modified and Unchanged entries; only Deleted ones are skipped,
                // since their values are not written.
                var modifiedEntries = ChangeTracker.Entries().Where(x => x.State != EntityState.Deleted);

                foreach (var entry in modifiedEntries)
                {
                    var dates = entry.CurrentValues;
                    foreach (var propertyName in dates.PropertyNames)
                    {
                        var propValue = dates[propertyName];
                        // A nullable DateTime property that holds a value is boxed as a plain
                        // DateTime, so it matches here too; nulls and values of other types are
                        // left alone.
                        if (propValue is DateTime)
                        {
                            var date = (DateTime)propValue;
                            // Example: an unset DateTime, which is DateTime.MinValue, takes the
                            // year, month and day of SqlDateTime.MinValue. A time such as 07:15:30
                            // stays 07:15:30.
                            if (date < SqlDateTime.MinValue.Value)
                            {
                                var minValue = SqlDateTime.MinValue.Value;
                                // This constructor takes whole seconds only, so milliseconds are
                                // dropped from the clamped value.
                                dates[propertyName] = new DateTime(minValue.Year, minValue.Month, minValue.Day, date.Hour, date.Minute, date.Second);
                            }
                            else if (date > SqlDateTime.MaxValue.Value)
                            {
                                var maxValue = SqlDateTime.MaxValue.Value;
                                // Keeping the hour, minute and second with zero milliseconds
                                // always lands at or before SqlDateTime.MaxValue, whose last
                                // second ends at 997 milliseconds.
                                dates[propertyName] = new DateTime(maxValue.Year, maxValue.Month, maxValue.Day, date.Hour, date.Minute, date.Second);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while clamping is only written to the console. SaveChanges still runs
                // with whatever values had already been adjusted.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
