/*
 * Declares the states a data object can be in, a contract for cloneable data objects that carry a
 * state and modification date, and a controller contract that holds such items and moves them
 * between lists and DataTables.
 */
namespace ALSARA.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    public enum DataObjectState
    {
        New,
        Deleted,
        Modified,
        Original,
        None
    }

    public interface IDataObjectBase : ICloneable
    {
        DataObjectState State { get; set; }
        DateTime ModDate { get; set; }
        object Clone();
    }

    public interface IDataObjectController
    {
        void AddItem(DataObjectBase item);
        DataTable ToDataTable();
        void MakeDataTable();
        List<DataObjectBase> ToList();
        void Refresh();
        void UpdateData(DataTable dt);
        void UpdateData(DataRow row);
        void UpdateDataFromList();
        string GetTableName();
    }
}
