namespace ALSARA.ORM.Base
{
    /// <summary>
    /// Only marks this namespace, which SettingsHelpers imports; nothing in it is used yet.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
