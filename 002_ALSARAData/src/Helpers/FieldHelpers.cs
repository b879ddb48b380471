using ALSARA.Data.Contracts.Helpers;

namespace ALSARA.Data.Helpers
{
    /// <summary>
    /// Field get and set by name, as the ORM's ObjectHelpers does them.
    /// </summary>
    public class FieldHelpers : ALSARA.ORM.Helpers.ObjectHelpers, IFieldHelpers
    {
    }
}
