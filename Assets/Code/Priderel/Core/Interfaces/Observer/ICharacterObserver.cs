/*
 * Receives notifications about a character: actions and cards taken with their counts, quality
 * level changes, equipping and unequipping, and status changes. A second group carries single
 * values with no character argument: equipment slot, fuel, heat, supplies, docking, current
 * experience, tutorials and manifest effects. It extends IObserver, so it fits the constraint of
 * IObservable.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.Interfaces.Observer
{
    public interface ICharacterObserver : IObserver
    {
        void ActionTaken(Character character, int numActions);
        void CardTaken(Character character, int numCards);
        void QualityLevelChange(Character character, CharacterQPossession characterQPossession);
		void OnEquipThing(Character character, Quality qualityToEquip);
		void OnUnequipThing(Character character, Quality qualityToEquip);
        void StatusChange(Character character);
        void EquipmentChange(Skyless.Assets.Code.Skyless.Game.Data.Slot slot);
        /// <summary>
        /// Fuel and supplies arrive as float percentages, while heat and experience arrive as ints.
        /// </summary>
        void FuelChange(float percentage);
        void HeatChange(int heat);
        void SuppliesChange(float percentage);
        void DockingChange(bool isDocked);
        void CurrentExpChange(int currentExp);
        void TutorialsEnabledChange(bool active);
        void ManifestEffectChange(List<Skyless.Assets.Code.Skyless.Game.Player.HeatQualitativeConsequence.ManifestEffect> effects);
   }
}
