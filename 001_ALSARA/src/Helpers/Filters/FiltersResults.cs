/*
 * Lists the kinds of result sets that a filter can produce, from employees to divisions.
 */
namespace ALSARA.Helpers.Filters
{
    public enum FiltersResults
    {
        Employee,
        Equipment,
        Inventory,
        Departments,
        Jobs,
        Phases,
        CostCodes,
        TimeCards,
        CalculatedTotals,
        Divisions
    }
}
