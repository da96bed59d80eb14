/*
 * Selects the mode passed to AcceptableTargetsFor: friends at 0, normal at 1.
 */
namespace Priderel.Core.Interfaces
{
    public enum TargetsSearchType
    {
        FriendSearchType    = 0,
        NormalSearchType    = 1
    }
}
