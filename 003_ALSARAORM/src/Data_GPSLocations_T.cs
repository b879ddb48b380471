/*
 * Holds one GPS reading tied to an employee and a location by string IDs. Coordinates, accuracy
 * and timestamp are nullable, so a reading may lack any of them.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_GPSLocations_T {
        public int ID { get; set; }
        public string LocationID { get; set; }
        public string EmployeeID { get; set; }
        public Nullable<float> Longitude { get; set; }
        public Nullable<float> Latitude { get; set; }
        public Nullable<float> Accuracy { get; set; }
        public Nullable<System.DateTime> Timestamp { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
