/*
 * Reads and writes key-value settings through an Entity Framework context: global options by key,
 * and app options keyed by device code, action, type and level. The string getters return an empty
 * string for a missing row, and the bool overloads build on them. SetAppValue inserts or updates a
 * row and saves at once, unless auto-save has been turned off, in which case changes wait for
 * Save.
 */
using System.Collections.Generic;
using ALSARA.Data.Contracts.Helpers;
using System.Linq;
using ALSARA.ORM;
using ALSARA.ORM.Base;

namespace ALSARA.Data.Helpers
{
    public class SettingsHelpers : ISettingsHelpers
    {
        private ALSARAContext DbContext { get; set; }
        private bool _isAutoSave = true;

        public SettingsHelpers(ALSARAContext dbContext)
        {
            this.DbContext = dbContext;
        }

        public string GetValue(string key)
        {
            var option = this.DbContext.Data_GlobalOptions_T.FirstOrDefault(x => x.KeyField == key);
            if (option != null)
                return option.ValueField;
            return "";
        }

        /// <summary>
        /// An empty or missing value returns deflt, but a non-empty value other than 'true' or
        /// 'false' (any case) parses to false, not deflt: 'yes' gives false.
        /// </summary>
        public bool GetValue(string key, bool deflt)
        {
            var returnval = deflt;
            var valuestring = this.GetValue(key);
            if (valuestring == "")
                return returnval;
            else
                bool.TryParse(valuestring, out returnval);
            return returnval;
        }

        public string GetAppValue(string deviceCode, string action, string type, string level)
        {
            var option = this.DbContext.DMSystem_Options_Apps.FirstOrDefault(x => x.DeviceCode == deviceCode
                                                                        && x.Action == action
                                                                        && x.Type == type
                                                                        && x.Level == level);
            if (option != null)
                return option.Value;
            return "";
        }

        public IEnumerable<DMSystem_Options_Apps> GetDeviceCodeOptions(string deviceCode)
        {
            // Only this lookup uppercases the device code; the query is deferred, so it runs
            // against the context each time the result is enumerated.
            return this.DbContext.DMSystem_Options_Apps.Where(x => x.DeviceCode == deviceCode.ToUpper());
        }

        public bool GetAppValue(string deviceCode, string action, string type, string level, bool deflt)
        {
            var returnval = deflt;
            var valuestring = this.GetAppValue(deviceCode, action, type, level);
            if (valuestring == "")
                return returnval;
            else
                bool.TryParse(valuestring, out returnval);
            return returnval;
        }

        public void SetAppValue(string deviceCode, string action, string type, string level, string value)
        {
            // The lookup compares the arguments as given, while a new row stores all four keys
            // uppercased; ModDate is set only when a row is inserted.
            var option = this.DbContext.DMSystem_Options_Apps.FirstOrDefault(x => x.DeviceCode == deviceCode
                                                                        && x.Action == action
                                                                        && x.Type == type
                                                                        && x.Level == level);
            if (option == null)
            {
                option = new DMSystem_Options_Apps { Action = action.ToUpper(),
                        DeviceCode = deviceCode.ToUpper(),
                        Level = level.ToUpper(),
                        Type = type.ToUpper(),
                        Value = value,
                        ModDate = System.DateTime.Now};
                this.DbContext.DMSystem_Options_Apps.Add(option);
            }
            else
            {
                option.Value = value;
            }
            // With auto-save off, added or changed rows stay tracked in the shared context until
            // Save or another SaveChanges call.
            if (this._isAutoSave)
                this.DbContext.SaveChanges();
        }

        public void SetAppValue(string deviceCode, string action, string type, string level, bool value)
        {
            // Booleans are stored as 'True' or 'False', which the bool GetAppValue parses back.
            this.SetAppValue(deviceCode, action, type, level, value.ToString());
        }

        public void SetAutoSave(bool isAutoSave)
        {
            this._isAutoSave = isAutoSave;
        }

        public void Save()
        {
            this.DbContext.SaveChanges();
        }
    }
}
