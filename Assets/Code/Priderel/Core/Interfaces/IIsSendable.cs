/*
 * Describes something sendable by its purpose, its recipient user and its world.
 */
namespace Priderel.Core.Interfaces
{
    public interface IIsSendable
    {
        MessagePurpose Purpose { get; }
        User Recipient { get; }
        World World { get; }
    }
}
