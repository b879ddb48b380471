using System;

namespace ALSARA.ORM
{
    /// <summary>
    /// A level-0 list item, with ID as the numeric key.
    /// </summary>
    public class DMSystem_Level0
    {

        public int ID { get; set; }
        public float? LevelID { get; set; }
        public string LevelCode { get; set; }
        public string Description { get; set; }
        public string Text0 { get; set; }
        public string Text1 { get; set; }
        public float? Number0 { get; set; }
        public float? Number1 { get; set; }

    }
}
