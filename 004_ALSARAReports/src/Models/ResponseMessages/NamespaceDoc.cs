namespace ALSARA.Reports.Models.ResponseMessages
{
    /// <summary>
    /// Only marks this namespace, which ReportsController imports; nothing in it is used yet.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
