using System;

namespace ALSARA.ORM
{
    /// <summary>
    /// A saved report link: ItemId is the id handed to the caller, and the row may be deleted after DeleteAfter.
    /// </summary>
    public class DMSystem_Reports_Item
    {

        public int ID { get; set; }
        public string ItemId { get; set; }
        public string Identifier { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public string Format { get; set; }
        public bool Attach { get; set; }
        public string SearchText { get; set; }
        public string FilterItems { get; set; }
        public string SelectBy { get; set; }
        public DateTime? DeleteAfter { get; set; }
        public DateTime ModDate { get; set; }

    }
}
