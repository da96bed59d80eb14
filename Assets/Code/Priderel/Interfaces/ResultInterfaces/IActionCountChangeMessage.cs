/*
 * Data for an action-count change: the current level and the increase, both settable ints.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface IActionCountChangeMessage
    {
        int CurrentLevel { get; set; }
        int Increase { get; set; }
    }
}
