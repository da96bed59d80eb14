/*
 * A debug editor for one quality's level. Initialize shows the quality name and clears the input,
 * GetLevelWanted parses the typed level, and the Set and Max setters bind a caller's action to
 * each button's clicks.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public class DebugStatAdjuster : Presenter, IDebugStatAdjuster
    {
        public Text QualityName;
        public InputField inputField;
        public Button SetButton;
        public Button MaxButton;

        private IDisposable _set;
        private IDisposable _max;
        public override string PrefabPath => "Prefabs/UI/Views/Debug/StatAdjuster";

        public int GetLevelWanted()
        {
            return int.Parse(inputField.text);
        }

        public void Initialize(string qualityName)
        {
            QualityName.text = qualityName;
            inputField.text = string.Empty;
        }

        /// <summary>
        /// This property is write-only. Assigning disposes the previous subscription first, so a
        /// click runs only the most recently assigned action rather than every action ever
        /// assigned.
        /// </summary>
        public Action Set
        {
            set
            {
                if (_set != null)
                {
                    _set.Dispose();
                    _set = null;
                }
                _set = SetButton.OnClickAsObservable().Subscribe(x => value());
            }
        }

        /// <summary>
        /// Follows the same replace-on-assign rule as Set, kept in its own subscription field.
        /// </summary>
        public Action Max
        {
            set
            {
                if (_max != null)
                {
                    _max.Dispose();
                    _max = null;
                }
                _max = MaxButton.OnClickAsObservable().Subscribe(x => value());
            }
        }
    }
}
