/*
 * News platforms with implicit values, from Web at 0 to Mobile at 3.
 */
namespace Priderel.Interfaces.Enums
{
    public enum NewsTarget
    {
        Web,
        iOS,
        Android,
        Mobile
    }
}
