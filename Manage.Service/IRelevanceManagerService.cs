/*
 * Declares Assign and UnAssign, each pairing one first id with many second ids under a type
 * string.
 */
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IRelevanceManagerService
    {
        void Assign(string type, string firstId, string[] secIds);

        void UnAssign(string type, string firstId, string[] secIds);
    }
}
