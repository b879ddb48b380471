namespace ALSARA.Web.Models
{
    /// <summary>
    /// Only marks this namespace, which the controllers import; nothing in it is used yet.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
