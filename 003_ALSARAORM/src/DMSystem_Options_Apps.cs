using System;

namespace ALSARA.ORM
{
    /// <summary>
    /// A per-device app option, keyed by DeviceCode, Action, Type and Level together.
    /// </summary>
    public class DMSystem_Options_Apps
    {

        public string DeviceCode { get; set; }
        public string Action { get; set; }
        public string Type { get; set; }
        public string Level { get; set; }
        public string Value { get; set; }
        public DateTime ModDate { get; set; }

    }
}
