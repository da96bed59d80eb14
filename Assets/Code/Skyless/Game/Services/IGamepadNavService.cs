/*
 * On-screen gamepad hints: a nav-info block placed in a Transform, a d-pad block in a
 * RectTransform. Text setters cover select, more-info and back, with disable calls for two and
 * toggles for info and quantity.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IGamepadNavService
    {
        /// <summary>
        /// Only container and updown are required; the seven other flags default to false, so a
        /// caller names just the hints wanted, as CreateGamepadNavInfo(t, true, select: true).
        /// </summary>
        void CreateGamepadNavInfo(Transform container, bool updown, bool leftright = false, bool alldirections = false, bool select = false, bool moreinfo = false, bool back = false, bool jettison = false, bool titleScreen = false);
        void CreateDpadNavInfo(RectTransform container);
        void DestroyDpadNavInfo();

        void SetSelectText(string text);
        void SetMoreInfoText(string text);
        void SetBackText(string text);

        void DisableSelectButton();
        void DisableBackButton();

        void SetInfoButtonVisibility(bool visible);

        void ToggleQuantity(bool visible);
    }
}
