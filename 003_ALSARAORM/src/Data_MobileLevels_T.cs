/*
 * Holds one row that links a device code to a level code and a level ID, with an isExcluded flag
 * that defaults to false.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_MobileLevels_T {
        public int ID { get; set; }
        public string LevelID { get; set; }
        public string DeviceCode { get; set; }
        public bool isExcluded { get; set; }
        public string LevelCode { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
