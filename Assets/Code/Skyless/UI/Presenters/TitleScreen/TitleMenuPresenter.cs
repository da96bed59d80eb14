/*
 * Keeps a highlight indicator next to whichever UI object the event system has selected, and shows
 * the game version on the title screen. Update polls the current selection every frame. When the
 * selection changes, it places the indicator's x and tweens its y to the new target. Initialise
 * records the indicator's starting x as the default column, so it should run before selection
 * changes are handled; until then that default is 0. SetupFirstMenuItem seeds the remembered
 * selection, so the item it names does not cause a move until something else is selected. Dispose
 * and DestroyMenuScreen do the same two things: clear that selection and destroy the game object.
 */
using System;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class TitleMenuPresenter :  Presenter, ITitleMenuPresenter
    {
        public GameObject ButtonContainerObject;
        public Candlelight.UI.HyperText VersionText;
        public RectTransform HighlightIndicator;
        /// <summary>
        /// Last selection Update acted on; comparing against it limits indicator moves to actual
        /// selection changes.
        /// </summary>
        private GameObject _currentSelectedItem;
        /// <summary>
        /// X position the indicator returns to for title-screen buttons, captured once in
        /// Initialise.
        /// </summary>
        private float _defaultXValue;
        GameObject ITitleMenuPresenter.ButtonContainerObject => ButtonContainerObject;

        public void MoveHighlighter(RectTransform target)
        {
            // Adds half the target's height to its world pivot y; for example, a button at y 300
            // with height 60 sends the indicator to 330.
            var yValue = target.position.y + target.sizeDelta.y / 2;
            // Quarter-second tween with snapping enabled, so the indicator lands on whole-number
            // positions.
            HighlightIndicator.DOMoveY(yValue, 0.25f, true).SetEase(Ease.InOutSine);
        }

        public void Initialise(string gameVersion)
        {
            _defaultXValue = HighlightIndicator.position.x;
            VersionText.text = "Sunless Skies v" + gameVersion;
        }

        public void SetupFirstMenuItem(GameObject item)
        {
            _currentSelectedItem = item;
        }

        private void Update()
        {
            // A null selection is ignored entirely, so deselecting leaves both the indicator and
            // the remembered item where they were.
            if (EventSystem.current.currentSelectedGameObject != null
                && _currentSelectedItem != EventSystem.current.currentSelectedGameObject)
            {
                var rect = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>();
                if (rect != null)
                {
                    // The placement rule is chosen by the selected object's name: buttons keep the
                    // default column, and anything else gets a column measured from the right
                    // screen edge.
                    if (rect.name.Contains("TitleScreenButton"))
                    {
                        // The x only needs restoring after the else branch below has moved the
                        // indicator to the right-edge column.
                        if (HighlightIndicator.position.x != _defaultXValue)
                        {
                            HighlightIndicator.position = new Vector3(_defaultXValue, HighlightIndicator.position.y);
                        }

                        MoveHighlighter(rect);
                    }
                    else
                    {
                        // Sets x to 508 pixels left of the screen's right edge; on a 1920-wide
                        // screen that is 1412. The two-argument Vector3 also sets z to 0.
                        HighlightIndicator.position = new Vector3(Screen.width - 508, HighlightIndicator.position.y);
                        MoveHighlighter(rect);
                    }
                }

                // Recorded even when the selection has no RectTransform, so that object is not
                // re-examined every frame.
                _currentSelectedItem = EventSystem.current.currentSelectedGameObject;
            }
        }

        public override void Dispose()
        {
            _currentSelectedItem = null;
            UnityEngine.Object.Destroy(gameObject);
        }

        public void DestroyMenuScreen()
        {
            _currentSelectedItem = null;
            UnityEngine.Object.Destroy(gameObject);
        }

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/Title Screen";
    }
}
