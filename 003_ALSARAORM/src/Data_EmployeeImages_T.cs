/*
 * Stores one employee's photo as raw bytes, keyed by ID, with a modification date.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_EmployeeImages_T
    {

        public int ID { get; set; }
        public string EmployeeID { get; set; }
        public byte[] Photo { get; set; }
        public DateTime ModDate { get; set; }

    }
}
