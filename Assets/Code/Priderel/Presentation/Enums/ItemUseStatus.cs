/*
 * Three usability states numbered 0 to 2, with NeverUsable as the default.
 */
namespace Priderel.Presentation.Enums
{
    public enum ItemUseStatus
    {
        NeverUsable,
        CurrentlyUnusable,
        Usable
    }
}
