/*
 * Chooses all, new or existing, with implicit values 0, 1 and 2.
 */
namespace Priderel.Interfaces.Enums
{
    public enum AppliesTo
    {
        All,
        New,
        Existing

    }
}
