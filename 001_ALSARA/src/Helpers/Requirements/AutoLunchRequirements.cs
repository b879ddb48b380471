/*
 * Settable property bag implementing IAutoLunchRequirements, carrying queryable time cards,
 * employees and auto-lunch groups together with a logger and entity tools.
 */
using System.Linq;
using System.Data.OleDb;
using ALSARA.Contracts.Helpers.Requirements;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;

namespace ALSARA.Helpers.Requirements {
	public class AutoLunchRequirements : IAutoLunchRequirements {
		public IQueryable<Data_TimeCards_T> TimeCards { get; set; }
		public IQueryable<Data_Employee_T> Employees { get; set; }
		public IQueryable<Data_AutoLunchGroups_T> AutoLunchGroups { get; set; }
		public ILogger Logger { get; set; }
		public IEntityTools EntityTools { get; set; }
	}
}
