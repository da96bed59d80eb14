/*
 * Publishing stages in order, from UnPublished at 0 to Polished at 3, numbered implicitly.
 */
namespace Priderel.Interfaces.Enums
{
    public enum PublishState
    {
        UnPublished,
        InProgress,
        Playable,
        Polished,
    }
}
