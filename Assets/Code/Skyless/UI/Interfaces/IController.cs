/*
 * Empty marker interface that controller interfaces extend; it adds no members.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IController
    {
    }
}
