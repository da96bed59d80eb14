/*
 * Computes an integer priority from a given possession level.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQAssocWithPriority
    {
        int GetPriority(int qPosLevel);
    }
}
