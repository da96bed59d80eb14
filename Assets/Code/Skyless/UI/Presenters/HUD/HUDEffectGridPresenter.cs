/*
 * Keeps the HUD effect grid in step with the current list of heat manifest effects. Each call
 * shows one icon for each effect group in the list and removes the icon of any group that is
 * missing. Three prefab fields supply the icons, and three private fields hold the copies that
 * were instantiated, so calling again with the same list creates nothing new. Each copy is
 * parented under Trans and gets a tooltip when it is created.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using Zenject;
using IPresenter = Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class HUDEffectGridPresenter : Presenter
    {
        [Header("Manifest Effects Prefabs")]
        public GameObject DecreasedThrust;
        /// <summary>
        /// Prefab instantiated while ThrusterOverdrive is among the effects.
        /// </summary>
        public GameObject IncresedLatThrust;
        public GameObject FaultyWeapon;

        /// <summary>
        /// Null while the icon is not shown. Each branch checks this before calling Instantiate,
        /// which is what stops the grid stacking duplicate icons across calls.
        /// </summary>
        private GameObject _decreasedThrustGo;
        private GameObject _increasedThrustGo;
        private GameObject _faultyWeaponGo;

        public override string PrefabPath
        {
            get{return $"Prefabs/UI/Views/HUD/HUDEffectGrid";}
        }

        /// <summary>
        /// The list is read as the whole current set, not as a change, so an effect missing from it
        /// removes its icon. An empty list clears all three icons, and a null list throws from Any.
        /// </summary>
        public void UpdateManifestEffects(List<Game.Player.HeatQualitativeConsequence.ManifestEffect> effects)
        {
            // ------------ Thruster Off ------------ //
            if (effects.Any(x => x == Game.Player.HeatQualitativeConsequence.ManifestEffect.ThrusterOff))
            {
                if (_decreasedThrustGo == null)
                {
                    _decreasedThrustGo = Instantiate(DecreasedThrust, Trans);
                    Tooltip.Bind(_decreasedThrustGo, "Your engines aren't working at full power!");

                }
            }
            else
            {
                if (_decreasedThrustGo != null)
                {
                    Destroy(_decreasedThrustGo);
                // Resetting to null lets the next call that sees ThrusterOff create a fresh icon.
                _decreasedThrustGo = null;
                }
            }
            // ------------ Thruster Off ------------ //

            // ------------ Thruster Over ------------ //
            if (effects.Any(x => x == Game.Player.HeatQualitativeConsequence.ManifestEffect.ThrusterOverdrive))
            {
                if (_increasedThrustGo == null)
                {
                    _increasedThrustGo = Instantiate(IncresedLatThrust, Trans);
                    Tooltip.Bind(_increasedThrustGo, "Your engines are out of control!");
                }
            }
            else
            {
                if (_increasedThrustGo != null)
                {
                    Destroy(_increasedThrustGo);
                    _increasedThrustGo = null;
                }
            }
            // ------------ Thruster Over ------------ //

            // ------------ Weapon Off ------------ //
            if (effects.Any(x => x == Game.Player.HeatQualitativeConsequence.ManifestEffect.PrimaryWeaponOff || x == Game.Player.HeatQualitativeConsequence.ManifestEffect.SecondaryWeaponOff))
            {
                // PrimaryWeaponOff and SecondaryWeaponOff share this one icon. With both weapons
                // off there is still a single icon, and it goes only when neither effect is in the
                // list.
                if (_faultyWeaponGo == null)
                {
                    _faultyWeaponGo = Instantiate(FaultyWeapon, Trans);
                    Tooltip.Bind(_faultyWeaponGo, "You can no longer fire one of your weapons!");
                }
            }
            else
            {
                if (_faultyWeaponGo != null)
                {
                    Destroy(_faultyWeaponGo);
                    _faultyWeaponGo = null;
                }
            }
            // ------------ Weapon Off ------------ //
        }
    }
}
