/*
 * Handles the name and title step of character creation. It offers a free-text name field, a title
 * dropdown whose option texts map to title levels, and a random button that fills both. Initialise
 * must run before TitleLevel is read, because it supplies the text-to-level map and the dropdown
 * options. HandleActivation gives focus to the random button and installs a back action that keeps
 * the player on this step.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterNamePresenter: Presenter, ICharacterNamePresenter
    {
        [Inject] private IRandomUtility _randomUtility;
        [Inject] private ILogger _logger;
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        
        public Button RandomButton;
        public InputField InputField;
        public Dropdown TitleDropdown;

        /// <summary>
        /// This maps each dropdown option text to its title level and is set by Initialise.
        /// </summary>
        private Dictionary<string, int> _titles;
        
        public string Name => InputField.text;
        public int? TitleLevel
        {
            get
            {
                // The option at the current index is looked up by its text; a text missing from
                // the map, such as an option already in the dropdown before Initialise, logs a
                // warning and returns null.
                var optionData = TitleDropdown.options[TitleDropdown.value];
                if (optionData != null
                    && _titles.ContainsKey(optionData.text))
                {
                    return _titles[optionData.text];
                }
                _logger.LogWarning("Missing title from title dropdown.");
                return null;
            }
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterName";

        /// <summary>
        /// A new array is built on every access, and RandomName copies it into a list before
        /// picking.
        /// </summary>
        private IEnumerable<string> Names => new string[]
        {
            "Fulchard", "Smythe", "Singh", "Williams", "Walker", "Edwards", "Patel", "Clarke", "Griffiths", "Shaw",
            "Watson", "McCreary", "McDonald", "Wood", "Lewis", "Brown", "Hughes", "Evans", "Harris", "Martin", "Morris",
            "Devitt", "Urwin", "Kenwood", "Gunn", "Monty", "Shore", "Whitlock", "Whipple", "Wong", "Lau", "Woo", "Ali",
            "Harrison", "Bailey", "Welton", "Arendt", "Senior", "Flynn", "Aherne", "Minerva", "Boyle", "Burke",
            "Connelly", "Flannigan", "Macbride", "Madigan", "Mulloy", "Murphy", "O'Connor", "Campbell", "Abernathy",
            "Alderdice", "Bell", "Carrington", "Covington", "Donaldson", "Forsyth", "Hobkirk", "Galliland", "McAdam",
            "McClennan"
        };

        public void Initialise(Dictionary<string, int> titles)
        {
            _titles = titles;
            // AddOptions appends after any options already present, in the map's key order.
            TitleDropdown.AddOptions(_titles.Keys.ToList());

            // Each Initialise call adds another click listener to the random button.
            RandomButton.onClick.AddListener(()=>
            {
                Random();
            });
        }

        public override void HandleActivation(Button randomBtn)
        {
            _runtimeInputHandler.SetFirstSelected(RandomButton.gameObject);
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
        }
        
        /// <summary>
        /// This method re-registers itself and refocuses the random button, so each back press
        /// leaves the player on this step with focus restored.
        /// </summary>
        private void DummyBackMethod()
        {
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
            _runtimeInputHandler.SetFirstSelected(RandomButton.gameObject);
        }

        private void RandomName()
        {
            var pickedName = _randomUtility.RandomTake(Names.ToList());
            InputField.text = pickedName;
        }

        private void RandomTitle()
        {
            // Setting value moves the dropdown selection to the random index, which TitleLevel
            // then reads.
            TitleDropdown.value = _randomUtility.RandomInt(TitleDropdown.options.Count);
        }

        public void Random()
        {
            RandomName();
            RandomTitle();
        }
    }
}
