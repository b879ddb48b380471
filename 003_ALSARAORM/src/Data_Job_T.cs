/*
 * Holds one job record as plain get/set properties with no logic. Besides codes, cost totals and
 * address data, it carries a check flag and a sequence number for each day of the week, Monday
 * through Sunday.
 */
namespace ALSARA.ORM
{
    using System;
    
    public partial class Data_Job_T {
        public int JobID { get; set; }
        public string JobCode { get; set; }
        public string Description { get; set; }
        public Nullable<int> PayPolicyID { get; set; }
        public string HomeDivision { get; set; }
        /// <summary>
        /// JActive is a nullable bool, so unlike a plain bool it can be true, false or null. Code
        /// that reads it must decide how to treat null.
        /// </summary>
        public Nullable<bool> JActive { get; set; }
        public string JGLCode { get; set; }
        public string JobOther1 { get; set; }
        public string JobOther2 { get; set; }
        public Nullable<int> JobOther3 { get; set; }
        public Nullable<int> JobOther4 { get; set; }
        public string JobOther5 { get; set; }
        public string JobOther6 { get; set; }
        public Nullable<System.DateTime> JCreateDate { get; set; }
        public string JUserName { get; set; }
        public string JComputerName { get; set; }
        public Nullable<float> JobManHrs { get; set; }
        public Nullable<float> JobDol { get; set; }
        public Nullable<float> AccumJobManHrs { get; set; }
        public Nullable<float> AccumJobDol { get; set; }
        public Nullable<int> JobScheduleID { get; set; }
        public Nullable<int> JobPremiumPolicyID { get; set; }
        /// <summary>
        /// Each day has a nullable Chk and Seq pair. Nothing in this class ties the two together or
        /// keeps the sequence numbers unique across days.
        /// </summary>
        public Nullable<bool> MonChk { get; set; }
        public Nullable<int> MonSeq { get; set; }
        public Nullable<bool> TueChk { get; set; }
        public Nullable<int> TueSeq { get; set; }
        public Nullable<bool> WedChk { get; set; }
        public Nullable<int> WedSeq { get; set; }
        public Nullable<bool> ThuChk { get; set; }
        public Nullable<int> ThuSeq { get; set; }
        public Nullable<bool> FriChk { get; set; }
        public Nullable<int> FriSeq { get; set; }
        public Nullable<bool> SatChk { get; set; }
        public Nullable<int> SatSeq { get; set; }
        public Nullable<bool> SunChk { get; set; }
        public Nullable<int> SunSeq { get; set; }
        public byte[] upsize_ts { get; set; }
        public bool AddressChanged { get; set; }
        public string Zip { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Coordinates are float and keep about seven significant digits, so a value in the
        /// hundreds keeps only about four decimal places.
        /// </summary>
        public Nullable<float> Longitude { get; set; }
        public Nullable<float> Latitude { get; set; }
        public string ViewAsPlural { get; set; }
        public string Email { get; set; }
        public Nullable<int> JobAutolunchID { get; set; }
        public System.DateTime ModDate { get; set; }
    }
}
