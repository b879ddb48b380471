/*
 * Describes one pay type code with its description, a type value, an in-use flag and a
 * modification date.
 */
using System;

namespace ALSARA.ORM
{
    public class Daily_PayType_T
    {

        public int PayTypeID { get; set; }
        public string PayType { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool isUse { get; set; }
        public DateTime ModDate { get; set; }

    }
}
