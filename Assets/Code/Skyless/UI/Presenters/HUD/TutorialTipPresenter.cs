/*
 * Holds the header and body text fields of one tutorial tip and exposes them through its
 * interface. Init does nothing, and CallDispose destroys the tip's GameObject through Dispose and
 * returns null.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class TutorialTipPresenter : Presenter, ITutorialTipPresenter
    {
        public TextMeshProUGUI Header;
        public TextMeshProUGUI Body;
        
        #region ITutorialTipPresenter
        TextMeshProUGUI ITutorialTipPresenter.Header
        {
            get { return Header; }
            set { Header = value; }
        }

        TextMeshProUGUI ITutorialTipPresenter.Body
        {
            get { return Body; }
            set { Body = value; }
        }
        #endregion
        
        public void Init()
        {
        }

        public Action CallDispose()
        {
            Dispose();
            return null;
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/TutorialTip"; } }

    }
}
