/*
 * Holds the title screen's button container for code that fills the menu through IMenuPresenter.
 * Both Dispose and DestroyMenuScreen just destroy the presenter's GameObject.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class MenuPresenter : Presenter, IMenuPresenter
    {
        public GameObject ButtonContainerObject;

        GameObject IMenuPresenter.ButtonContainerObject => ButtonContainerObject;
      
        public void Initialise()
        {
        }

        public override void Dispose()
        {
            Object.Destroy(gameObject);
        }
        
        public void DestroyMenuScreen()
        {
            Object.Destroy(gameObject);
        }
        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/TitleScreenUI";
    }
}
