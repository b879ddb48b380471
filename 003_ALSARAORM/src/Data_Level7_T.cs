/*
 * Holds a Level7 code with description, optional order value, upsize_ts bytes and modification
 * date.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_Level7_T
    {

        public string Level7 { get; set; }
        public string Level7_Desc { get; set; }
        public byte[] upsize_ts { get; set; }
        public int? Level7_Order { get; set; }
        public DateTime ModDate { get; set; }

    }
}
