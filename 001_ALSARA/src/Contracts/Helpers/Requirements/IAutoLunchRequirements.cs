/*
 * Groups the queryable time card, employee and auto-lunch group sources with a logger and entity
 * tools, all settable, so they can be supplied as one object.
 */
namespace ALSARA.Contracts.Helpers.Requirements
{
    using System.Linq;
    using Data.Contracts.Helpers;
    using ORM;

    public interface IAutoLunchRequirements
    {
        IQueryable<Data_TimeCards_T> TimeCards { get; set; }
        IQueryable<Data_Employee_T> Employees { get; set; }
        IQueryable<Data_AutoLunchGroups_T> AutoLunchGroups { get; set; }
        ILogger Logger { get; set; }
        IEntityTools EntityTools { get; set; }
    }
}
