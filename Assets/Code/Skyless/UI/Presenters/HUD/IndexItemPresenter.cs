/*
 * Presents one clickable entry of the HUD index. Awake caches the Button on the same GameObject
 * and adds a click sound to it, and the properties then map the entry's state onto that button,
 * the Icon image and the TextValue label. Some IIndexItemPresenter members are implemented
 * explicitly, exposing the Button and its click stream through the interface. Order, Area and Shop
 * are plain data that the caller attaches.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Unity.Extensions.RX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using IPresenter = Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class IndexItemPresenter : Presenter, IIndexItemPresenter
    {
        public Image Icon;
        public TMPro.TextMeshProUGUI TextValue;
        private Button _button;
        
        public bool StoryBtn;

        public int Order { get; set; }
        public Area Area { get; set; }
        public Shop Shop { get; set; }

        public override string PrefabPath => "Prefabs/UI/Views/HUD/IndexItem";

        private void Awake()
        {
            // Every property below goes through _button, so they only work after Awake has run,
            // and the Button must sit on this same GameObject.
            _button = gameObject.GetComponent<Button>();
            _button.onClick.AddListener(() => SoundManager.Play(SoundManager.SFXList.AreaListClick));
        }
        
        Button IIndexItemPresenter.Button              { get => _button;                               set => _button = value; }
        /// <summary>
        /// Each read builds a new observable over onClick, so separate readers get separate
        /// streams.
        /// </summary>
        IObservable<Unit> IIndexItemPresenter.WhenClicked => _button.OnClickAsObservable();
        /// <summary>
        /// ButtonEnabled and Available read and write the same interactable flag, so setting one
        /// changes the other.
        /// </summary>
        public bool ButtonEnabled                      { get => _button.interactable;                  set => _button.interactable = value; }
        /// <summary>
        /// The button lives on this presenter's own GameObject, so Hidden deactivates the whole
        /// entry.
        /// </summary>
        public bool Hidden                            { get => !_button.gameObject.activeSelf;        set => _button.gameObject.SetActive(!value); }
        bool IIndexItemPresenter.StoryBtn                    { get => StoryBtn;                              set => StoryBtn = value; }
        public Sprite ButtonIcon                       { get => Icon.sprite;                           set => Icon.sprite = value; }
        public string Text                                 { get => TextValue.text;                        set => TextValue.text = value; }
        public bool Available                              { get => _button.interactable;                      set => _button.interactable = value; }

        /// <summary>
        /// Looks the Button up again instead of using _button, and adds the action as an extra
        /// listener. Listeners already present, including the click sound, stay.
        /// </summary>
        public void SetOnClick(Action action)
        {
            var button = gameObject.GetComponent<Button>();
            button.SetOnClick(action);
        }
    }
}
