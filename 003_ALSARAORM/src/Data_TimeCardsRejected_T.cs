/*
 * Holds one rejected punch entirely as text, apart from the int ID and the DateTime ModDate. Even
 * TimeStamp, Units, Lunch and Hours are strings, so each must be parsed before use, and parsing
 * can fail on bad text.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_TimeCardsRejected_T
    {
        public int ID { get; set; }
        public string EmployeeID { get; set; }
        public string PunchType { get; set; }
        /// <summary>
        /// TimeStamp is text, so sorting by it compares characters, not moments; for example,
        /// "10/2" sorts before "9/30".
        /// </summary>
        public string TimeStamp { get; set; }
        public string Level2 { get; set; }
        public string DeviceCode { get; set; }
        public string Level3 { get; set; }
        public string Level4 { get; set; }
        public string Level5 { get; set; }
        public string Level7 { get; set; }
        public string Level8 { get; set; }
        public string Level9 { get; set; }
        public string Units { get; set; }
        public string Notes { get; set; }
        public string Lunch { get; set; }
        public string Hours { get; set; }
        public string TCOther1 { get; set; }
        public string TCOther2 { get; set; }
        public string TCOther3 { get; set; }
        public string TCOther4 { get; set; }
        public string TCOther5 { get; set; }
        public string TCOther6 { get; set; }
        public string TCOther7 { get; set; }
        public string TCOther8 { get; set; }
        public string TCOther9 { get; set; }
        public string ImageID { get; set; }
        public DateTime ModDate { get; set; }
        public string MobileID { get; set; }
    }
}
