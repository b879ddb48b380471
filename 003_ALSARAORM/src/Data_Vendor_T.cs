/*
 * Holds one vendor row keyed by the string VendorID, with a description and ModDate.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_Vendor_T
    {
        public string VendorID { get; set; }
        public string VendorDesc { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }
    }
}
