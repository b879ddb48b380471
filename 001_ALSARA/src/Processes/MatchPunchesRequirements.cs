using System;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Processes
{
    /// <summary>
    /// Inputs for punch matching, passed as plain public fields. Progress may be left null.
    /// </summary>
    public class MatchPunchesRequirements
    {
        public ALSARAContext Context;
        public Logger Logger;
        public string CustomCode;
        public Action<string, int, int> Progress;
    }
}
