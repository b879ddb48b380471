/*
 * Declares queries that narrow entity tables by a mobile device's settings record or by an
 * employee ID string. Each returns an IQueryable, so callers can add more conditions. The two
 * distinct-code methods take an existing phase or cost code query instead of settings.
 */
using System.Linq;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Helpers
{
    public interface IFilterHelpers
    {
        IQueryable<Data_Employee_T> FilterEmployees(Data_MobileDevice_T settings);
        /// <summary>
        /// FilterMaterials and FilterEquipment return employee rows, the same entity type as
        /// FilterEmployees.
        /// </summary>
        IQueryable<Data_Employee_T> FilterMaterials(Data_MobileDevice_T settings);
        IQueryable<Data_Employee_T> FilterEquipment(Data_MobileDevice_T settings);
        IQueryable<Data_Department_T> FilterDepartments(Data_MobileDevice_T settings);
        IQueryable<Data_Job_T> FilterJobs(Data_MobileDevice_T settings);
        IQueryable<Data_Phase_T> FilterPhases(Data_MobileDevice_T settings);
        IQueryable<Data_CostCode_T> FilterCostCodes(Data_MobileDevice_T settings);
        IQueryable<Data_Phase_T> FilterDistinctPhaseCodes(IQueryable<Data_Phase_T> phases);
        IQueryable<Data_CostCode_T> FilterDistinctCostCodes(IQueryable<Data_CostCode_T> costcodes);
        IQueryable<Data_ReqHeader_T> FilterWorkOrders(string employeeId);
        IQueryable<Data_ReqDetail_T> FilterWorkOrderDetails(string employeeId);
        IQueryable<Data_TimeCards_T> FilterWorkOrderTimeCards(string employeeId);
    }
}
