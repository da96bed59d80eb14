/*
 * Lists message delivery states numbered 0 to 4; Pending is 0 and the default.
 */
namespace Priderel.Core.Interfaces
{
    public enum MessageState
    {
        Pending     = 0,
        Failed      = 1,
        Sent        = 2,
        Error       = 3,
        Deferred    = 4
    }
}
