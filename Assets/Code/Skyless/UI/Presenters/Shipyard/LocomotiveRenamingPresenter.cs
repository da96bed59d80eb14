/*
 * Locomotive renaming dialog. Initialise fills in the title and description and watches the name
 * field. On each edit, the confirm button is made interactable only for non-empty text, and the
 * placeholder is shown only while the field is empty. SetupConfirmButton must run before the first
 * edit, because InputTextChange uses the stored button.
 */
using System;
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using DG.Tweening;
using TMPro;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public class LocomotiveRenamingPresenter : Presenter, ILocomotiveRenamingPresenter
    {


        public HyperText Title;
        public Image Image;

        public HyperText Description;

        public RectTransform ButtonContainer;
        RectTransform ILocomotiveRenamingPresenter.ButtonContainer => ButtonContainer;

        public TMP_InputField Input;

        public HyperText Placeholder;


        private const string _placeholder = "Name your locomotive...";

        TMP_InputField ILocomotiveRenamingPresenter.Input => Input;

        public override string PrefabPath => "Prefabs/UI/Views/Shipyard/RenameLocomotive";

        private IMenuButtonPresenter _confirmButton;

        public void Initialise(string title, string description, Action onComplete, Action randomName)
        {
            Title.text = title;
            Description.text = description;

            // A listener is added on every call, so calling Initialise twice would run
            // InputTextChange twice per edit.
            Input.onValueChanged.AddListener(a => InputTextChange());
        }

        public void SetupConfirmButton(IMenuButtonPresenter confirmBtn)
        {
            _confirmButton = confirmBtn;
            // The button starts deactivated, and the first edit then decides whether it is
            // interactable.
            _confirmButton.DeactivateButton();
        }

        public void InputTextChange()
        {
            _confirmButton.SetButtonInteractable(!string.IsNullOrEmpty(Input.text));
            Placeholder.text = string.IsNullOrEmpty(Input.text) ? _placeholder : string.Empty;
        }

        public void RandomName(string locoName)
        {
            UnityEngine.Debug.Log(Input.text);
        }

        public override void Dispose()
        {
            // Dispose removes the whole view object, not just the resources it holds.
            Destroy(gameObject);
        }
    }
}
