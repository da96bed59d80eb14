using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IGamepadNavService
    {
        void CreateGamepadNavInfo(Transform container, bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison, bool titleScreen);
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
