namespace ALSARA.Models.Joins
{
    /// <summary>
    /// Only marks this namespace, which SqlHelpers imports; nothing in it is used yet.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
