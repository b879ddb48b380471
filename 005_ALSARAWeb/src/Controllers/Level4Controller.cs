using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Web.Models;
using ALSARA.Data.Models;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    /// <summary>
    /// Serves phases as the fourth level, each tagged with its parent job's ID and code.
    /// </summary>
    public class Level4Controller : ApiControllerBase
    {
        public Level4Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Level4> Get(string key, string token)
        {
            //grab all jobs for mapping alongside phases
            var jobs = Uow.Jobs.GetFilteredResults(key, token).ToList();

            return Uow.Phases.GetFilteredResults(key, token).ToList().Select(c => new Level4() { 
                ID = c.PhaseID, 
                Code = c.PhaseCode, 
                Description = c.Description,
                //if null then set parent as a -1
                Level3 = c.Job != null ? c.Job.GetValueOrDefault() : -1,
                Level3Code = GetJobCode(jobs, c.Job)
            }).OrderBy(x => x.Code);
        }

        /// <summary>
        /// Returns "" when the phase has no job or when its job ID is not among the jobs visible
        /// for this key. For example, a job of 7 with no job 7 loaded gives "".
        /// </summary>
        private string GetJobCode(IEnumerable<Data_Job_T> jobs, int? id)
        {
            if (id == null)
            {
                //do not return a job code, phase is not assigned to a job yet
                return "";
            }

            string result = "";
            Data_Job_T job = jobs.FirstOrDefault(x => x.JobID == id);
            if (job != null) {
                result = job.JobCode;
            }

            return result;
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            //grab all jobs for mapping alongside phases
            var jobs = Uow.Jobs.GetFilteredResults(key, token).ToList();

            IEnumerable<Data_Phase_T> results;

            // Null or empty text means no filter; otherwise text is matched against the phase code
            // or the description.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Phases.GetFilteredResults(key, token);
            }
            else
            {
                //get filtered results
                results = Uow.Phases.GetFilteredResults(key, token).Where(x => x.PhaseCode.Contains(text) || x.Description.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { 
                    ID = c.PhaseID, 
                    Code = c.PhaseCode, 
                    Description = c.Description,
                    //if null then set parent as a -1
                    Level3 = c.Job != null ? c.Job.GetValueOrDefault() : -1,
                    Level3Code = GetJobCode(jobs, c.Job)
                }).Skip(skip).Take(take);
        }
    }
}
