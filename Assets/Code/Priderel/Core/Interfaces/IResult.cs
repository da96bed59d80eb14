/*
 * Marks a result that carries a readable and writable message string.
 */
namespace Priderel.Core.Interfaces
{
    public interface IResult
    {
        string Message { get; set; }
    }
}
