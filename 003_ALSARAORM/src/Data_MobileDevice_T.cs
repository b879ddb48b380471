/*
 * Holds one mobile device record linked to an employee by string ID. It carries a set of per-level
 * bool flags, default level strings and sync flags, and has no logic.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_MobileDevice_T {
        public int ID { get; set; }
        public string DeviceCode { get; set; }
        public string DeviceToken { get; set; }
        public string EmployeeID { get; set; }
        public string PhoneNumber { get; set; }
        public bool Level1All { get; set; }
        public bool Level2All { get; set; }
        public bool Level3All { get; set; }
        public bool Level4All { get; set; }
        public bool Level5All { get; set; }
        public bool Level4Related { get; set; }
        public bool Level5Related { get; set; }
        /// <summary>
        /// Active and the two FromLevel2 flags are nullable, so they can be null as well as true or
        /// false, while the other flags default to false.
        /// </summary>
        public Nullable<bool> Active { get; set; }
        public Nullable<bool> Level3AllFromLevel2 { get; set; }
        public Nullable<bool> Level1AllFromLevel2 { get; set; }
        public string Level5_Default { get; set; }
        public string Level4_Default { get; set; }
        public string Level3_Default { get; set; }
        public string Level2_Default { get; set; }
        public System.DateTime ModDate { get; set; }
        public bool SyncAllEquipment { get; set; }
        public bool SyncAllMaterials { get; set; }
    }
}
