namespace ALSARA.Data.Models.Results
{
    /// <summary>
    /// Only marks this namespace, which the repository contracts imports; nothing in it is used yet.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
