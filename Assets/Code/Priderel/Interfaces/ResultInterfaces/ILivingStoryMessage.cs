/*
 * Message data holding only the settable integer id of a living story.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface ILivingStoryMessage
    {
        int LivingStoryId { get; set; }
    }
}
