/*
 * Declares a unit of work that exposes daily reports with a single Commit.
 */
using ALSARA.ORM;

namespace ALSARA.Data.Contracts
{
    public interface IDailyReportUow
    {
        void Commit();
        IDailyReportRepository<Daily_Report_T> DailyReports { get; }
    }
}
