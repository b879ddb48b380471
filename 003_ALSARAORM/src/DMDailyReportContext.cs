/*
 * Opens an Entity Framework context that exposes the six Daily_* tables as DbSets for queries and
 * change tracking. OnModelCreating throws, so the model must come from existing mapping metadata
 * and cannot be built from these classes by convention.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Infrastructure;

namespace ALSARA.ORM
{
    public class DMDailyReportContext : DbContext
    {
        public DMDailyReportContext(string connstring) : base(connstring)
        { }

        public override int SaveChanges()
        {
            return base.SaveChanges();
        }

        /// <summary>
        /// The parameterless form needs a connection string named DMDailyReportContext in the
        /// application's configuration file.
        /// </summary>
        public DMDailyReportContext()
            : base("name=DMDailyReportContext")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<Daily_ColumnData_T> Daily_ColumnData_T { get; set; }
        public DbSet<Daily_Columns_T> Daily_Columns_T { get; set; }
        public DbSet<Daily_Equip_T> Daily_Equip_T { get; set; }
        public DbSet<Daily_Labor_T> Daily_Labor_T { get; set; }
        public DbSet<Daily_Materials_T> Daily_Materials_T { get; set; }
        public DbSet<Daily_Report_T> Daily_Report_T { get; set; }
    }
}
