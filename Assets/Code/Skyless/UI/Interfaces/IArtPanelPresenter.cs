/*
 * Panel presenter contract for setting the art panel's background alone, or background and
 * foreground together.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IArtPanelPresenter : IPanelPresenter
    {
        void SetBackground(Sprite background);
        void SetImages(Sprite background, Sprite foreground);
    }
}
