/*
 * Groups a database context, a logger and the security, settings, notification and filter helpers
 * into one object with public fields.
 */
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Helpers
{
    public class RequirementHelpers
    {
        public ALSARAContext ALSARAContext;
        public ILogger Logger;
        public ISecurityTokenHelpers SecurityTokenHelper;
        public ISecurityHelper SecurityHelper;
        public ISettingsHelpers SettingsHelper;
        public INotificationHelpers NotificationHelpers;
        public FilterHelpers FiltersHelpers;
    }
}
