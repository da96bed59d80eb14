/*
 * Exposes an object's tags through one read-only string.
 */
namespace Skyless.Assets.Code.Priderel.Core.Interfaces {
    public interface IMultiTagged {
        string Tags { get; }
    }
}
