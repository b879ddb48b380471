/*
 * Base for data records, tracking an edit State that starts at None and a modification date; Clone
 * returns a shallow MemberwiseClone, so reference-typed fields end up shared with the copy.
 */
using System;
using ALSARA.Helpers;

namespace ALSARA.Controllers
{
    public abstract class DataObjectBase : IDataObjectBase, ICloneable
    {
        private DataObjectState _state;
        private DateTime _modDate;

        protected DataObjectBase()
        {
            _state = DataObjectState.None;
        }

        public DataObjectState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public DateTime ModDate
        {
            get { return _modDate; }
            set { _modDate = value; }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
