/*
 * Character update rules; Initialise receives the character and equipment services. The other
 * calls cover quality changes, death and victory, time and supply steps, and fuel, terror, heat
 * and overheat changes. There are two TerrorIncrease overloads: one takes deltaTime, a terror
 * state and a lights flag, the other a fixed int amount.
 */
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ICharacterUpdateHandler
    {
        void Initialise(ICharacterService characterService, IEquipmentService equipmentService);
        void QualityLevelChange(CharacterQPossession characterQPossession);
        void PlayerHasDied();
        void PlayerHasWon();
        void TimeIncrement();
        void SupplyReduce();
        void FuelReduction(float deltaTime);
        void TerrorIncrease(float deltaTime, int terrorState, bool lightsOn);
        void TerrorIncrease(int terrorIncrease);
        bool HeatIncrease(int heatIncrease);
        void ResetTerror();
        void OverheatStateUpdate(float deltaTime);
        int GetTerrorState();
        bool IsPlayerOverheated();
        bool IsPlayerRecovering();
        void SetHaloSuppliesModifier(float newPercent);
        float HaloSuppliesMultiplier { get; }
        float CalculateFuelEfficiency(int weight);
    }
}
