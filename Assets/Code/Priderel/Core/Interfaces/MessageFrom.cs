/*
 * Lists message origins with fixed values from 0 to 3; System is 0.
 */
namespace Priderel.Core.Interfaces
{
    public enum MessageFrom
    {
        System          = 0,
        Self            = 1,
        User            = 2,
        EmailSupplied   = 3
    }
}
