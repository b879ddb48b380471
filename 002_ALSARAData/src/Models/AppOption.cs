/*
 * Plain data holder of four strings: Action, Type, Level and Value.
 */
using System;

namespace ALSARA.Data.Models
{
    public class AppOption
    {
        public string Action;
        public string Type;
        public string Level;
        public string Value;
    }
}
