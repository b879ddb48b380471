/*
 * Holds billing data for one craft: a per diem, a category, a job code and six nullable rates
 * split into day and night by regular, overtime and double time.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_CraftBilling_T
    {
        public int ID { get; set; }
        public string Craft { get; set; }
        public string Description { get; set; }
        public float? PerDiem { get; set; }
        public string Category { get; set; }
        public float? DayRT { get; set; }
        public float? DayOT { get; set; }
        public float? DayDT { get; set; }
        public float? NightRT { get; set; }
        public float? NightOT { get; set; }
        public float? NightDT { get; set; }
        public DateTime ModDate { get; set; }
        public string JobCode { get; set; }
    }
}
