using System;
using ALSARA.ORM;
using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Helpers;

namespace ALSARA.Data
{
    /// <summary>
    /// Unit of work for daily reports: one context shared by its repository, saved together by
    /// Commit.
    /// </summary>
    public class DailyReportUow : IDailyReportUow
    {
        private ILogger _logger;
        private DMDailyReportContext _dbContext;
        private IDailyReportRepository<Daily_Report_T> _dailyReportsRepository;

        public DailyReportUow(string connString, ILogger logger)
        {
            _logger = logger;
            _dbContext = new DMDailyReportContext(connString);
        }

        public IDailyReportRepository<Daily_Report_T> DailyReports
        {
            get
            {
                // The repository is created on first use and reused, so all report changes go
                // through the same context.
                if (_dailyReportsRepository == null)
                {
                    _dailyReportsRepository = new Repositories.DailyReport.DailyReportRepository<Daily_Report_T>(_dbContext, _logger);
                }
                return _dailyReportsRepository;
            }
        }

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
                throw;
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            // The context is disposed here and again in Dispose(true); the second call repeats the
            // first.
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
    }
}
