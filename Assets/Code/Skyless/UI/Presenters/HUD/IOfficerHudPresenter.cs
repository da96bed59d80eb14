/*
 * The officer HUD: Init sets the avatar and character name, and officers are assigned or cleared
 * by slot category string. Experience and level-up arrow state are pushed in separately.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IOfficerHudPresenter : IPresenter
    {
        void Init(Texture2D avatarImage, string characterName);
        void AssignOfficer(Sprite image, string slotCategoryCategory, int storyletId, bool inTutorial);
        void ClearOfficer(string slotCategoryCategory);
        /// <summary>
        /// Takes current experience and the total required for the next level as two values, not a
        /// ratio.
        /// </summary>
        void CurrentExpChanged(int currentXp, int nextLevelXpRequired);
        void LevelUpArrowShouldGlow(bool shouldGlow, int pointsAvailable, int level);
        void OfficerToggle(IOfficerHudPresenter pres, bool hide);
        Button CharProgArrowButton { get; }
        Button CharProgAvatarButton { get; }
    }
}
