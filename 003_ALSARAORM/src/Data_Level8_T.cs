/*
 * Holds a Level8 code with its description, a numeric ID and a modification date.
 */
using System;

namespace ALSARA.ORM
{
    public class Data_Level8_T
    {

        public int ID { get; set; }
        public string Level8 { get; set; }
        public string Description { get; set; }
        public DateTime ModDate { get; set; }

    }
}
