/*
 * Declares settings lookups by key that return a string, or a bool with a fallback.
 */
namespace ALSARA.Data.Contracts.Helpers
{
    public interface ISettingsHelpers
    {
        string GetValue(string key);
        bool GetValue(string key, bool deflt);
    }
}
