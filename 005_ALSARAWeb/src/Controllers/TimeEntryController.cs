/*
 * Handles time entry cards. Writes (add, update, delete, approve) each call one TimeData method
 * and then Uow.Commit, and reads return an employee's or supervisor's active or full card list by
 * id.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Web.Models;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;

namespace ALSARA.Web.Controllers
{
    public class TimeEntryController : ApiControllerBase
    {
        public TimeEntryController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }
       
        [ActionName("add")]
        public bool PutNewTimeEntryCard(TimeSup_Data_T tc, string key, string token)
        {
            // New cards start unapproved and unrejected with no Issue, whatever the client sent in
            // these fields.
            tc.isApproved = false;
            tc.isRejected = false;
            tc.Issue = null; //just for good measure

            Uow.TimeData.Add(tc, key, token);
            // Commit comes after Add so the pending insert is saved; the method returns true
            // whenever no exception is thrown.
            Uow.Commit();

            return true;
        }

        [ActionName("update")]
        public bool PutExistingTimeEntryCard(TimeSup_Data_T tc, string key, string token)
        {
            // An edited card loses any approval or rejection, so it must be reviewed again.
            tc.isApproved = false;
            tc.isRejected = false;

            //do not reset isSubmitted for a regular update

            Uow.TimeData.Update(tc, key, token);
            Uow.Commit();

            return true;
        }

        [ActionName("delete")]
        public bool PutDeleteTimeEntryCard(TimeSup_Data_T tc, string key, string token)
        {
            // The card is deleted as sent, with no flag changes, and the deletion is saved by the
            // Commit that follows.
            Uow.TimeData.Delete(tc, key, token);
            Uow.Commit();

            return true;
        }

        [ActionName("approve")]
        public bool PutExistingTimeEntryCard(TimeEntryApproval app, string key, string token)
        {
            // Commit runs whatever the approval call returns, so a false result is still followed
            // by a save. This overload shares its name with the update method and is told apart by
            // its action name and its TimeEntryApproval parameter.
            var result = Uow.TimeData.ReceiveTimeEntryCardApproval(app, key, token);
            Uow.Commit();

            return result;
        }

        [ActionName("EmployeeActive")]
        public IEnumerable<TimeSup_Data_T> GetEmployeeActiveTimeEntryCards(int id, string key, string token)
        {
            // The id and the key and token pass straight through; the list for a given id comes
            // from the TimeData repository.
            return Uow.TimeData.GetEmployeeActiveTimeEntryCards(id, key, token);
        }

        [ActionName("EmployeeAll")]
        public IEnumerable<TimeSup_Data_T> GetEmployeeAllTimeEntryCards(int id, string key, string token)
        {
            return Uow.TimeData.GetEmployeeAllTimeEntryCards(id, key, token);
        }

        [ActionName("SupervisorActive")]
        public IEnumerable<TimeSup_Data_T> GetSupervisorActiveTimeEntryCards(int id, string key, string token)
        {
            return Uow.TimeData.GetSupervisorActiveTimeEntryCards(id, key, token);
        }

        [ActionName("SupervisorAll")]
        public IEnumerable<TimeSup_Data_T> GetSupervisorAllTimeEntryCards(int id, string key, string token)
        {
            return Uow.TimeData.GetSupervisorAllTimeEntryCards(id, key, token);
        }
    }
}
