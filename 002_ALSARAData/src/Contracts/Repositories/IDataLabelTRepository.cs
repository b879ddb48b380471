/*
 * Declares one call that returns the Labels model for a key and token.
 */
using ALSARA.Data.Models;
using ALSARA.Data.Models.Results;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataLabelTRepository
    {
        Labels GetLabels(string key, string token);
    }
}
