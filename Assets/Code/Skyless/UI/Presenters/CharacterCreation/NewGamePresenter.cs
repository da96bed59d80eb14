/*
 * Fills in the new game screen's headings and builds entries that list existing saves. Each
 * SetupSaveObject call writes one save's name, mode, location, save time, version and optional
 * avatar into the SaveExample template. It then clones the template into the template's own
 * parent, so the clone keeps that save's values. Dispose destroys the whole game object instead of
 * deferring to the base class.
 */
using System;
using System.Globalization;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class NewGamePresenter : Presenter, INewGamePresenter
    {
        public GameObject ContainerObject;
        public GameObject FooterObject;
        public GameObject LegacyButtonContainer;
        public GameObject MercifulButtonContainer;
        public GameObject SaveExample;
        
        public HyperText Title;
        public HyperText LegacyTitle;
        public HyperText MercifulTitle;
        public HyperText DividerText;
        public HyperText SaveName;
        public HyperText SaveDescription;
        public RawImage SaveImage;
        
        GameObject INewGamePresenter.ContainerObject => ContainerObject;
        GameObject INewGamePresenter.FooterObject => FooterObject;
        GameObject INewGamePresenter.SaveExample => SaveExample;
        GameObject INewGamePresenter.LegacyButtonContainer => LegacyButtonContainer;
        GameObject INewGamePresenter.MercifulButtonContainer => MercifulButtonContainer;

        public void Initialise(string title, string legacyTitle, string mercifulTitle, string dividerText)
        {
            Title.text = title;
            LegacyTitle.text = legacyTitle;
            MercifulTitle.text = mercifulTitle;
            DividerText.text = dividerText;
        }

        public void SetupSaveObject(SaveFileSnippet snippet, Texture2D avatarImage)
        {
            var mode = string.Empty;
            // An empty or null LegacyMode is labelled as merciful mode; otherwise the LegacyMode
            // text itself is appended to the name.
            if (string.IsNullOrEmpty(snippet.LegacyMode))
            {
                mode = "   (Merciful Mode)";
            }
            else
            {
                mode = snippet.LegacyMode;
            }
            // A null avatar leaves the template's current texture in place, and the clone inherits
            // it.
            if (avatarImage != null)
            {
                SaveImage.texture = avatarImage;
            }
            SaveName.text = snippet.Name + mode;
            // The save time is formatted using the player's current culture.
            SaveDescription.text = $"<b>Location:</b> {snippet.Location}, {snippet.Region}\n<b>Last saved:</b> {snippet.SavedOn.ToString(CultureInfo.CurrentCulture)}\n" +
                $"<i>Game version: {snippet.GameVersion}</i>";

            // The clone copies the template as it stands, including the texts just written, and is
            // placed at the template's world position and rotation.
            var saveInstance = Instantiate(SaveExample, SaveExample.transform.position, SaveExample.transform.rotation);
            // Assigning parent keeps the world position, and the scale is then forced back to 1 on
            // each axis.
            saveInstance.transform.parent = SaveExample.transform.parent.transform;
            saveInstance.transform.localScale = new Vector3(1f, 1f,1f);
        }

        public override void Dispose()
        {
            // Destroying the root game object also destroys its children.
            Destroy(gameObject);
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/NewGameContainer";
    }
}
