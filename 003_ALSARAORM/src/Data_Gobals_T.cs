/*
 * Holds one set of global settings flags: which modules are on, whether phase and cost code are
 * related, and whether job, phase and cost code are required or entered, plus weekly rounding and
 * production options.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_Gobals_T
    {
        public int GlobalID { get; set; }
        public bool useEquipment { get; set; }
        public bool useInventory { get; set; }
        public bool useProduction { get; set; }
        public bool isRelatePhase { get; set; }
        public bool isRelateCostCode { get; set; }
        public bool isJobRequired { get; set; }
        public bool isPhaseRequired { get; set; }
        public bool isCostCodeRequired { get; set; }
        public bool isEnterJob { get; set; }
        public bool isEnterPhase { get; set; }
        public bool isEnterCostCode { get; set; }
        public bool WeeklyRoundingIsActive { get; set; }
        /// <summary>
        /// Both weekly rounding values are nullable floats, and nothing in this class ties them to
        /// WeeklyRoundingIsActive, so a null can appear while the flag is set.
        /// </summary>
        public float? WeeklyRoundingTotalHours { get; set; }
        public float? WeeklyRoundingVariance { get; set; }
        public bool InventorytGenerateData { get; set; }
        public bool UseExternalProductionValues { get; set; }
        public DateTime ModDate { get; set; }
    }
}
