/*
 * Holds one purchase order header with PO and requisition numbers, description, vendor, optional
 * date, location and an extra field; Data_PODetail_T carries a matching POHeaderID field.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_POHeader_T
    {

        public int POHeaderID { get; set; }
        public string PONumber { get; set; }
        public string RequistionNumber { get; set; }
        public string Description { get; set; }
        public string VendorID { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string Location { get; set; }
        public string POOther1 { get; set; }
        public byte[] upsize_ts { get; set; }
        public DateTime ModDate { get; set; }
        /// <summary>
        /// Header0 to Header4 are strings, Header5 to Header7 nullable doubles, and Header8 and
        /// Header9 non-nullable booleans that default to false.
        /// </summary>
        public string Header0 { get; set; }
        public string Header1 { get; set; }
        public string Header2 { get; set; }
        public string Header3 { get; set; }
        public string Header4 { get; set; }
        public double? Header5 { get; set; }
        public double? Header6 { get; set; }
        public double? Header7 { get; set; }
        public bool Header8 { get; set; }
        public bool Header9 { get; set; }

    }
}
