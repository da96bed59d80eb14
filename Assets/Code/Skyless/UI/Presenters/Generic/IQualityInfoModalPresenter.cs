/*
 * Quality info modal. Init takes title and body, and it exposes button and requirement containers
 * and a NavInfo object. StoreButton pairs a Button with a description string, and Close dismisses
 * it.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using UnityEngine.Assertions;
using Candlelight;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityInfoModalPresenter : Interfaces.IPresenter
    {   
        RectTransform ButtonContainer();
        RectTransform RequirementContainer { get; }
        GameObject NavInfo { get; set; }
        void Init(string title, string content);
        void Close();
        void StoreButton(Button btn, string description);
        /// <summary>
        /// Read-write, so outside code can both mark and test whether setup is complete.
        /// </summary>
        bool SetupComplete { get; set; }
    }
}
