/*
 * A difficulty settings dialog for a character. Three cyclers show the character's current
 * projectile speed, survival and aiming assistance indices, each with matching description text.
 * Accept writes the chosen indices back to the character, while Cancel leaves them unchanged. Both
 * routes clear the back action set by Init, call Destroy, and run a caller's callback. Init also
 * builds the controller navigation between the cyclers' arrows and the two buttons.
 */
using System;
using Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using TMPro;
using UniRx;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class DifficultyMenuPresenter : Presenter, IDifficultyMenuPresenter
    {
        [Inject]
        private IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;

        public TextMeshProUGUI Title;
        public Image ImageScript;
        public Button AcceptButton, CancelButton;

        /// <summary>
        /// Each copy array is indexed directly by the character's stored index and by each index
        /// the cycler reports, so it needs an entry for every such index.
        /// </summary>
        public string[] ProjectileSpeedDifficulties;
        public string[] ProjectileSpeedCopy;
        public string[] SurvivalDifficulties;
        public string[] SurvivalCopy;
        public string[] AimingAssistanceDifficulties;
        public string[] AimingAssistanceCopy;

        public TMPCyclerField ProjectileSpeedCycler, SurvivalCycler, AimingAssistanceCycler;
        public TextMeshProUGUI ProjectileSpeedText, SurvivalText, AimingAssistanceText;

        private SkylessCharacter _skylessCharacter;
        private Action _onEnd;
        private Action _onCancel;

        public void Init(bool blockBackground, Action onEnd, Action onCancel, SkylessCharacter character)
        {  
            // The back input acts like the Cancel button while the menu is open.
            _runtimeInputHandler.SetBackAction(Cancel);
            _skylessCharacter = character;
            _onEnd = onEnd;
            _onCancel = onCancel;
            // With blockBackground false, only the ImageScript component is removed, and its
            // GameObject stays in place.
            if (!blockBackground && ImageScript != null)
            {
                UnityEngine.Object.Destroy(ImageScript);
            }
            var projectileSpeedIndex = _skylessCharacter.ProjectileSpeedDiff;
            ProjectileSpeedCycler.Init("Enemy Projectile Speed", ProjectileSpeedDifficulties, projectileSpeedIndex, SetProjectileField);
            // The description for the starting index is set here, and the same setter is passed to
            // the cycler for later changes.
            SetProjectileField(projectileSpeedIndex);
            var survivalIndex = _skylessCharacter.SurvivalDiff;
            SurvivalCycler.Init("Supply Consumption", SurvivalDifficulties, survivalIndex, SetSurvivalField);
            SetSurvivalField(survivalIndex);
            var aimAsstIndex = _skylessCharacter.AimingAssitance;
            AimingAssistanceCycler.Init("Aiming Assistance", AimingAssistanceDifficulties, aimAsstIndex, SerAimAsstField);
            SerAimAsstField(aimAsstIndex);

            CancelButton.OnClickAsObservable().Subscribe(x => Cancel());
            AcceptButton.OnClickAsObservable().Subscribe(x => Accept());

            // Builds navigation from top to bottom: aiming assistance, then projectile speed, then
            // survival. Each cycler's arrows link left and right, and to the arrows of the cycler
            // above. The survival arrows lead down to Cancel on the left and Accept on the right,
            // which link to each other, and Accept starts selected.
            MapCycler(AimingAssistanceCycler, null);
            MapCycler(ProjectileSpeedCycler, AimingAssistanceCycler);
            MapCycler(SurvivalCycler, ProjectileSpeedCycler);
            _runtimeInputHandler.MapVerticalNavigation(SurvivalCycler.LeftArrow, CancelButton);
            _runtimeInputHandler.MapVerticalNavigation(SurvivalCycler.RightArrow, AcceptButton);
            _runtimeInputHandler.MapHorizontalNavigation(CancelButton, AcceptButton);
            _runtimeInputHandler.SetFirstSelected(AcceptButton.gameObject);
        }

        private void MapCycler(TMPCyclerField bottomField, TMPCyclerField topField)
        {
            _runtimeInputHandler.MapHorizontalNavigation(bottomField.LeftArrow, bottomField.RightArrow);
            if (topField != null)
            {
                _runtimeInputHandler.MapVerticalNavigation(topField.LeftArrow, bottomField.LeftArrow);
                _runtimeInputHandler.MapVerticalNavigation(topField.RightArrow, bottomField.RightArrow);
            }
        }

        /// <summary>
        /// With an onCancel callback, the view is destroyed and only onCancel runs. Without one,
        /// Cancel falls back to Hide, which runs onEnd instead.
        /// </summary>
        private void Cancel()
        {
            _runtimeInputHandler.SetBackAction(null);
            if (_onCancel != null)
            {
                Destroy();
                _onCancel();
            }
            else
            {
                Hide();
            }
        }

        private void Accept()
        {
            _runtimeInputHandler.SetBackAction(null);
            // Cycler choices reach the character only here, so changes are discarded on Cancel.
            _skylessCharacter.ProjectileSpeedDiff = ProjectileSpeedCycler.GetIndex();
            _skylessCharacter.SurvivalDiff = SurvivalCycler.GetIndex();
            _skylessCharacter.AimingAssitance = AimingAssistanceCycler.GetIndex();
            Hide();
        }

        private void Hide()
        {
            Destroy();
            if (_onEnd != null)
            {
                _onEnd();
            }
        }

        private void SetProjectileField(int i)
        {
            ProjectileSpeedText.text = ProjectileSpeedCopy[i];
        }

        private void SetSurvivalField(int i)
        {
            SurvivalText.text = SurvivalCopy[i];
        }

        private void SerAimAsstField(int i)
        {
            AimingAssistanceText.text = AimingAssistanceCopy[i];
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/DifficultyMenu";
    }
}
