/*
 * Difficulty menu. Its one method, Init, takes a background-blocking flag, end and cancel actions,
 * and the character.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IDifficultyMenuPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// global:: is needed here. Inside this namespace, Skyless alone would resolve to
        /// Skyless.Assets.Code.Skyless, not the top-level namespace holding SkylessCharacter.
        /// </summary>
        void Init(bool blockBackground, System.Action onEnd, System.Action onCancel, global::Skyless.Game.Data.SkylessCharacter character);
    }
}
