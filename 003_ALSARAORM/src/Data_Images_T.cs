/*
 * Holds one image's bytes together with a GUID string, a physical path, an optional creation date
 * and a modification date.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_Images_T
    {

        public int ID { get; set; }
        public byte[] Image { get; set; }
        public string ImageGuid { get; set; }
        public string PhysicalPath { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime ModDate { get; set; }

    }
}
