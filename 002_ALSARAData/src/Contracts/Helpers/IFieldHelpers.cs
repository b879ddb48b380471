/*
 * Declares getting and setting a field on an arbitrary object by its name.
 */
namespace ALSARA.Data.Contracts.Helpers
{
    public interface IFieldHelpers
    {
        object SetObjectFieldValue(object obj, string field, object value);
        object GetObjectFieldValue(object obj, string field);
    }
}
