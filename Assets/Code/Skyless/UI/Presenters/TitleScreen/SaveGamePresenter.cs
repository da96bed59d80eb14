/*
 * Shows one saved game entry: the captain's name, a detail block and an image, with ControlsObject
 * exposed to the caller. The selection flag is set by EventSystem select and deselect events, and
 * it can also be written through the interface.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class SaveGamePresenter : Presenter, ISaveGamePresenter, ISelectHandler, IDeselectHandler
    {
        public GameObject ControlsObject;
        public HyperText CaptainsName;
        public HyperText Details;
        public RawImage Image;
        private bool _currentlySelected;
        
        GameObject ISaveGamePresenter.ControlsObject => ControlsObject;
        HyperText ISaveGamePresenter.CaptainsName => CaptainsName;
        HyperText ISaveGamePresenter.Details => Details;
        RawImage ISaveGamePresenter.Image { get => Image; set => Image = value; }
        /// <summary>
        /// The setter lets callers override the flag that OnSelect and OnDeselect otherwise keep up
        /// to date.
        /// </summary>
        bool ISaveGamePresenter.CurrentlySelected { get => _currentlySelected; set => _currentlySelected = value;}
        
        public void InitSaveGameProperties(string captainsName, string location, string savedOn, string gameVersion)
        {
            CaptainsName.text = captainsName;
            // Builds a three-line rich-text block. For example, location L, saved on S and version
            // V give "<b>Location:</b> L", "<b>Last saved:</b> S", and then V on its own with no
            // label.
            Details.text = $"<b>Location:</b> {location}\n<b>Last saved:</b> {savedOn}\n{gameVersion}";
        }
        
        public void OnSelect(BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _currentlySelected = false;
        }        
        
        /// <summary>
        /// Destroys the GameObject without running the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }
        
        public override string PrefabPath => "Prefabs/UI/Views/Main Menu/Loading/Saved Game";
    }
}
