/*
 * A debug control for choosing a date. It clears its input field, reads an integer from it, and
 * exposes its Set, Plus and Minus buttons as click streams for a caller to subscribe to.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public class DebugDateAdjuster : Presenter, IDebugDateAdjuster
    {
        public Text Header;
        public InputField inputField;
        public Button SetButton;
        public Button PlusButton;
        public Button MinusButton;

        public override string PrefabPath => "Prefabs/UI/Views/Debug/DateAdjuster";

        public int GetLevelWanted()
        {
            // int.Parse throws FormatException on empty or non-numeric text, so reading right
            // after Initialize, before anything is typed, throws.
            int parseLevel = int.Parse(inputField.text);
            return parseLevel;
        }

        public void Initialize()
        {
            inputField.text = string.Empty;
        }

        public IObservable<Unit> Set
        {
            get { return SetButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> Plus
        {
            get { return PlusButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> Minus
        {
            get { return MinusButton.OnClickAsObservable(); }
        }
        
    }
}
