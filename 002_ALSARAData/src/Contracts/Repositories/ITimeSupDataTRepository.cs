/*
 * Adds time-entry card queries per report ID, split by employee or supervisor view and by active
 * or all cards. Also adds submit and approval calls that take a TimeEntryApproval and return a
 * bool.
 */
using System.Linq;
using ALSARA.Data.Models;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface ITimeSupDataTRepository : IRepository<TimeSup_Data_T>
    {     
        IQueryable<TimeSup_Data_T> GetEmployeeActiveTimeEntryCards(int reportId, string key, string token);
        IQueryable<TimeSup_Data_T> GetEmployeeAllTimeEntryCards(int reportId, string key, string token);
        IQueryable<TimeSup_Data_T> GetSupervisorActiveTimeEntryCards(int reportId, string key, string token);
        IQueryable<TimeSup_Data_T> GetSupervisorAllTimeEntryCards(int reportId, string key, string token);
        bool ReceiveTimeEntryCardApproval(TimeEntryApproval app, string key, string token);
        bool SubmitTimeEntryCard(TimeEntryApproval app, string key, string token);
    }
}
