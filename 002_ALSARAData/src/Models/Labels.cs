/*
 * Holds one label string per time-card field, each starting from a fixed default. Level1 to Level5
 * default to Employee, Department, Job, Phase and CostCode; Department, Job, Phase and CostCode
 * are also time-card property names. The remaining fields default to their own names.
 */
namespace ALSARA.Data.Models
{
    public class Labels
    {
        public string Level1 = "Employee";
        public string Level2 = "Department";
        public string Level3 = "Job";
        public string Level4 = "Phase";
        public string Level5 = "CostCode";
        /// <summary>
        /// No Level6 entry exists here; the numbering goes from Level5 to Level7.
        /// </summary>
        public string Level7 = "Level7";
        public string Level8 = "Level8";
        public string Level9 = "Level9";
        public string Notes = "Notes";
        public string Units = "Units";
        public string TCOther1 = "TCOther1";
        public string TCOther2 = "TCOther2";
        public string TCOther3 = "TCOther3";
        public string TCOther4 = "TCOther4";
        public string TCOther5 = "TCOther5";
        public string TCOther6 = "TCOther6";
        public string RegularTime = "RegularTime";
        public string OverTime = "OverTime";
        public string DoubleTime = "DoubleTime";
        public string OtherHours = "OtherHours";
        public string OtherPunchType = "OtherPunchType";
    }
}
