/*
 * Lists result outcomes with implicit values, from Success at 0 to Failure at 4.
 */
namespace Priderel.Core.Result
{
    public enum ResultStatus
    {
        Success,
        Deferred,
        Indeterminate,
        Incomplete,
        Failure
    }
}
