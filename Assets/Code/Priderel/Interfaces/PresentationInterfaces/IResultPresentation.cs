/*
 * Formatted output: the message text and an IsQualityMessage flag, both settable after creation.
 */
namespace Priderel.Interfaces.PresentationInterfaces
{
    public interface IResultPresentation
    {
        string Message { get; set; }
        bool IsQualityMessage { get; set; }
    }
}
