namespace ALSARA.Helpers
{
    /// <summary>
    /// The name this library uses for the data layer's Logger; it writes to the same log files.
    /// </summary>
    public class LogsHelpers : ALSARA.Data.Helpers.Logger
    {
    }
}
