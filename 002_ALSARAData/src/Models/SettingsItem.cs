/*
 * Flat bag of feature switches plus two strings. Every bool starts false and both strings start
 * empty, so a freshly built instance has every switch off until fields are assigned. The members
 * are public fields, not properties; Json.NET serializes public fields by default, so each field
 * name also serves as its JSON key.
 */
using Newtonsoft.Json;

namespace ALSARA.Data.Models
{
    public class SettingsItem
    {
        /// <summary>
        /// These three flags each name a pair of levels, mirroring the Level3 and Level4 references
        /// that Level4, Level5 and LevelItem records carry.
        /// </summary>
        public bool RelateLevel3toLevel4 = false;
        public bool RelateLevel3toLevel5 = false;
        public bool RelateLevel4toLevel5 = false;
        /// <summary>
        /// The first eleven Use flags cover Level2 to Level5, Level7 to Level9, Notes, TCOther3,
        /// TCOther4 and Units. Level1 and Level6 have no Use flag, and UseTCOther1, 2, 5 and 6
        /// appear further down.
        /// </summary>
        public bool UseLevel2 = false;
        public bool UseLevel3 = false;
        public bool UseLevel4 = false;
        public bool UseLevel5 = false;
        public bool UseLevel7 = false;
        public bool UseLevel8 = false;
        public bool UseLevel9 = false;
        public bool UseNotes = false;
        public bool UseTCOther3 = false;
        public bool UseTCOther4 = false;
        public bool UseUnits = false;
        public bool UseInventory = false;
        /// <summary>
        /// Five flags share the UseWebCompletedPunches prefix; each is independent and defaults to
        /// false.
        /// </summary>
        public bool UseWebCompletedPunches = false;
        public bool UseWebCompletedPunchesLunch = false;
        public bool UseWebCompletedPunchesTime = false;
        public bool UseWebCompletedPunchesEndTime = false;
        public bool UseWebCompletedPunchesAMPM = false;
        /// <summary>
        /// The Clear flags cover the same fields as the first eleven Use flags, plus Level1.
        /// </summary>
        public bool ClearLevel1OnSubmit = false;
        public bool ClearLevel2OnSubmit = false;
        public bool ClearLevel3OnSubmit = false;
        public bool ClearLevel4OnSubmit = false;
        public bool ClearLevel5OnSubmit = false;
        public bool ClearLevel7OnSubmit = false;
        public bool ClearLevel8OnSubmit = false;
        public bool ClearLevel9OnSubmit = false;
        public bool ClearNotesOnSubmit = false;
        public bool ClearTCOther3OnSubmit = false;
        public bool ClearTCOther4OnSubmit = false;
        public bool ClearUnitsOnSubmit = false;
        /// <summary>
        /// Four Sync flags, one each for labor, equipment, materials and production.
        /// </summary>
        public bool SyncLabor = false;
        public bool SyncEquipment = false;
        public bool SyncMaterials = false;
        public bool SyncProduction = false;
        public bool UseWebTimeEntry = false;
        public bool UseSignature = false;
        public bool UseWorkOrder = false;
        /// <summary>
        /// The InPunch_Hide and OutPunch_Hide flags form two parallel sets of thirteen: Level1 to
        /// Level9, including Level6, then Notes, TCOther3, TCOther4 and Units. Billable-time and
        /// signature hide flags extend both sets further down.
        /// </summary>
        public bool InPunch_HideLevel1 = false;
        public bool InPunch_HideLevel2 = false;
        public bool InPunch_HideLevel3 = false;
        public bool InPunch_HideLevel4 = false;
        public bool InPunch_HideLevel5 = false;
        public bool InPunch_HideLevel6 = false;
        public bool InPunch_HideLevel7 = false;
        public bool InPunch_HideLevel8 = false;
        public bool InPunch_HideLevel9 = false;
        public bool InPunch_HideNotes = false;
        public bool InPunch_HideTCOther3 = false;
        public bool InPunch_HideTCOther4 = false;
        public bool InPunch_HideUnits = false;
        public bool OutPunch_HideLevel1 = false;
        public bool OutPunch_HideLevel2 = false;
        public bool OutPunch_HideLevel3 = false;
        public bool OutPunch_HideLevel4 = false;
        public bool OutPunch_HideLevel5 = false;
        public bool OutPunch_HideLevel6 = false;
        public bool OutPunch_HideLevel7 = false;
        public bool OutPunch_HideLevel8 = false;
        public bool OutPunch_HideLevel9 = false;
        public bool OutPunch_HideNotes = false;
        public bool OutPunch_HideTCOther3 = false;
        public bool OutPunch_HideTCOther4 = false;
        public bool OutPunch_HideUnits = false;
        public bool HideSwitchPunch = false;
        /// <summary>
        /// Each billable time has a Use flag and a hide flag for both in and out punches, giving
        /// six flags in all.
        /// </summary>
        public bool UseBillableStartTime = false;
        public bool UseBillableEndTime = false;
        public bool InPunch_HideBillableStartTime = false;
        public bool InPunch_HideBillableEndTime = false;
        public bool OutPunch_HideBillableStartTime = false;
        public bool OutPunch_HideBillableEndTime = false;
        public bool UseOtherPunchType = false;
        /// <summary>
        /// The same supervisor notion appears as Level1.IsSupervisor on employee records.
        /// </summary>
        public bool IsSupervisor = false;
        public bool ShowDT = false;
        public bool ShowOT = false;
        public bool ShowOtherPunchTypes = false;
        public bool UseTCOther1 = false;
        public bool UseTCOther2 = false;
        public bool UseTCOther5 = false;
        public bool UseTCOther6 = false;
        /// <summary>
        /// DefaultEmployeeID and SignatureText are the only string members; both start empty.
        /// </summary>
        public string DefaultEmployeeID = "";
        public bool InPunch_HideSignature = false;
        public bool OutPunch_HideSignature = false;
        public string SignatureText = "";
        /// <summary>
        /// The Restrict flags cover Level1 to Level5 only.
        /// </summary>
        public bool RestrictLevel1 = false;
        public bool RestrictLevel2 = false;
        public bool RestrictLevel3 = false;
        public bool RestrictLevel4 = false;
        public bool RestrictLevel5 = false;

        /// <summary>
        /// The Require flags match the first eleven Use flags one for one, from Level2 through
        /// Units.
        /// </summary>
        public bool RequireLevel2 = false;
        public bool RequireLevel3 = false;
        public bool RequireLevel4 = false;
        public bool RequireLevel5 = false;
        public bool RequireLevel7 = false;
        public bool RequireLevel8 = false;
        public bool RequireLevel9 = false;
        public bool RequireNotes = false;
        public bool RequireTCOther3 = false;
        public bool RequireTCOther4 = false;
        public bool RequireUnits = false;
        public bool UseDatePrompt = false;
        public bool UseLunchPunches = false;
        public bool UseScheduleAssignments = false;

    }
}
