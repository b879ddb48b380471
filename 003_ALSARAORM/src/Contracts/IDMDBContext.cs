/*
 * Declares the Entity Framework data access surface: one DbSet per entity type, each named after
 * its type, plus SaveChanges to persist what was changed through those sets. Code written against
 * this interface can be handed any implementation, such as a DbContext subclass that declares the
 * same properties.
 */
using System.Data.Entity;
namespace ALSARA.ORM.Contracts
{
    public interface IDMDBContext
    {
        DbSet<Data_CostCode_T> Data_CostCode_T { get; set; }
        DbSet<Data_Department_T> Data_Department_T { get; set; }
        DbSet<Data_Employee_T> Data_Employee_T { get; set; }
        DbSet<Data_GPSLocations_T> Data_GPSLocations_T { get; set; }
        DbSet<Data_Job_T> Data_Job_T { get; set; }
        DbSet<Data_Label_T> Data_Label_T { get; set; }
        DbSet<Data_MobileDevice_T> Data_MobileDevice_T { get; set; }
        DbSet<Data_MobileLevels_T> Data_MobileLevels_T { get; set; }
        DbSet<Data_MobileLogs_T> Data_MobileLogs_T { get; set; }
        DbSet<Data_PayType_T> Data_PayType_T { get; set; }
        DbSet<Data_Phase_T> Data_Phase_T { get; set; }
        DbSet<Security_Tokens_T> Security_Tokens_T { get; set; }
        DbSet<Settings_Users_T> Settings_Users_T { get; set; }
        /// <summary>
        /// TimeSup_Data_T and TimeSup_Period_T, the two sets here whose entity classes are defined
        /// alongside this contract, hold plain auto-properties with no navigation properties
        /// between them.
        /// </summary>
        DbSet<TimeSup_Data_T> TimeSup_Data_T { get; set; }
        DbSet<TimeSup_Period_T> TimeSup_Period_T { get; set; }
        DbSet<Data_AutoLunchGroups_T> Data_AutoLunchGroups_T { get; set; }
        DbSet<Data_GlobalOptions_T> Data_GlobalOptions_T { get; set; }
        DbSet<Data_Log_Notifications_T> Data_Log_Notifications_T { get; set; }
        DbSet<Data_LocalLogs_T> Data_LocalLogs_T { get; set; }
        DbSet<Data_PremiumPolicy_T> Data_PremiumPolicy_T { get; set; }
        DbSet<Data_Schedule_T> Data_Schedule_T { get; set; }
        DbSet<Company_T> Company_T { get; set; }
        DbSet<Data_TimeCards_T> Data_TimeCards_T { get; set; }
        DbSet<CalculatedTotals_T> CalculatedTotals_T { get; set; }
        DbSet<Data_PremiumPolicyMinHours_T> Data_PremiumPolicyMinHours_T { get; set; }
        DbSet<DMSystem_Reports_Item> DMSystem_Reports_Item { get; set; }
        /// <summary>
        /// On a DbContext this writes pending adds, edits and deletes from every set in one call
        /// and returns the number of entries written, so nothing reaches the database until it is
        /// called.
        /// </summary>
        int SaveChanges();
    }
}
