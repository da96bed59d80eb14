using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    // The common base of the avatar pieces shown on the character creation face screen.
    public abstract class AvatarBasePresenter : Presenter
    {
    }
}
