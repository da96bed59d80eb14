/*
 * Turns character callbacks into UniRx streams: each ICharacterObserver method pushes its argument
 * into its own Subject, and the When properties expose those subjects read-only to subscribers.
 * Subjects are hot, so a subscriber gets only values pushed after it subscribes, and nothing is
 * replayed. The Character argument is ignored except by StatusChange, which sends that character's
 * Status. ObserveQualityChange and ObserveEquipThing are filtered shortcuts over the same streams.
 */
using System;
using Priderel.Core;
using ICharacterObserver = Priderel.Core.Interfaces.Observer.ICharacterObserver;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Player;
using UniRx;
using Slot = Skyless.Assets.Code.Skyless.Game.Data.Slot;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class CharacterObservable : ICharacterObserver, ICharacterObservable
    {
        //character Notifications
        private readonly Subject<int> _actionTakenSubject;
        /// <summary>
        /// One subject per kind of notification; all are readonly and created in the constructor,
        /// so subscriptions made through the When properties stay attached for the object's
        /// lifetime.
        /// </summary>
        private readonly Subject<int> _cardTakenSubject;
        private readonly Subject<CharacterQPossession> _qualityLevelChangeSubject;
        private readonly Subject<Quality> _equipThingSubject;
        private readonly Subject<Quality> _unequipThingSubject;

        private readonly Subject<CharacterStatus> _statusChangeSubject;
        private readonly Subject<float> _fuelChangeSubject;
        private readonly Subject<float> _holdChangeSubject;
        private readonly Subject<float> _hullChangeSubject;
        private readonly Subject<float> _crewChangeSubject;
        private readonly Subject<float> _suppliesChangeSubject;
        private readonly Subject<int> _heatChangeSubject;
        private readonly Subject<bool> _dockingChangeSubject;
        private readonly Subject<Slot> _slotChangeSubject;
        private readonly Subject<int> _currentExpChangeSubject;
        private readonly Subject<bool> _tutorialsEnabledSubject;
        /// <summary>
        /// Carries the whole effect list in one notification rather than one event per effect.
        /// </summary>
        private readonly Subject<System.Collections.Generic.List<HeatQualitativeConsequence.ManifestEffect>> _manifestEffectSubject;

        /// <summary>
        /// Every subject is created here before any property can be read, so AsObservable never
        /// runs on a null field.
        /// </summary>
        public CharacterObservable()
        {
            _actionTakenSubject = new Subject<int>();
            _cardTakenSubject = new Subject<int>();
            _qualityLevelChangeSubject = new Subject<CharacterQPossession>();
            _equipThingSubject = new Subject<Quality>();
            _unequipThingSubject = new Subject<Quality>();
            _statusChangeSubject = new Subject<CharacterStatus>();
            _fuelChangeSubject = new Subject<float>();
            _holdChangeSubject = new Subject<float>();
            _hullChangeSubject = new Subject<float>();
            _crewChangeSubject = new Subject<float>();
            _suppliesChangeSubject = new Subject<float>();
            _heatChangeSubject = new Subject<int>();
            _dockingChangeSubject = new Subject<bool>();
            _slotChangeSubject = new Subject<Slot>();
            _manifestEffectSubject = new Subject<System.Collections.Generic.List<HeatQualitativeConsequence.ManifestEffect>>();
            _currentExpChangeSubject = new Subject<int>();
            _tutorialsEnabledSubject = new Subject<bool>();
        }

        /// <summary>
        /// Passes on only the quality changes whose AssociatedQuality equals the given quality;
        /// disposing the returned handle ends the subscription. Equality is whatever == gives for
        /// Quality, which is reference equality unless the type overloads it.
        /// </summary>
        public IDisposable ObserveQualityChange(Quality quality, Action<CharacterQPossession> onNext)
        {
            return WhenQualityLevelChange.Where(x => x.AssociatedQuality == quality).Subscribe(onNext);
        }

        /// <summary>
        /// Same pattern for equip events: only equips of the given quality reach onNext, while
        /// unequips go through WhenUnequipThing instead.
        /// </summary>
        public IDisposable ObserveEquipThing(Quality quality, Action<Quality> onNext)
        {
            return WhenEquipThing.Where(x => x == quality).Subscribe(onNext);
        }

        /// <summary>
        /// AsObservable hides the Subject, so callers can subscribe but cannot push values into the
        /// stream or complete it themselves.
        /// </summary>
        public IObservable<int> WhenActionTaken => _actionTakenSubject.AsObservable();
        public IObservable<int> WhenCardTaken => _cardTakenSubject.AsObservable();

        public IObservable<Slot> WhenEquipmentChange
        {
            get { return _slotChangeSubject.AsObservable(); }
        }

        public IObservable<CharacterQPossession> WhenQualityLevelChange => _qualityLevelChangeSubject.AsObservable();
        public IObservable<Quality> WhenEquipThing => _equipThingSubject.AsObservable();
        public IObservable<Quality> WhenUnequipThing => _unequipThingSubject.AsObservable();
        public IObservable<CharacterStatus> WhenStatusChange => _statusChangeSubject.AsObservable();
        public IObservable<float> WhenFuelChange => _fuelChangeSubject.AsObservable();
        public IObservable<float> WhenHullChange => _hullChangeSubject.AsObservable();
        public IObservable<float> WhenCrewChange => _crewChangeSubject.AsObservable();
        public IObservable<float> WhenHoldChange => _holdChangeSubject.AsObservable();
        public IObservable<float> WhenSuppliesChange => _suppliesChangeSubject.AsObservable();
        public IObservable<int> WhenHeatChange => _heatChangeSubject.AsObservable();
        public IObservable<int> WhenCurrentExpChange => _currentExpChangeSubject.AsObservable();
        public IObservable<bool> WhenDockingChange => _dockingChangeSubject.AsObservable();
        public IObservable<System.Collections.Generic.List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange => _manifestEffectSubject.AsObservable();

        public IObservable<bool> WhenTutorialsEnabledChange => _tutorialsEnabledSubject.AsObservable();

        /// <summary>
        /// numActions is passed on as is; subscribers to WhenActionTaken receive it synchronously,
        /// inside this call.
        /// </summary>
        public void ActionTaken(Character character, int numActions)
        {
            _actionTakenSubject.OnNext(numActions);
        }

        public void CardTaken(Character character, int numCards)
        {
            _cardTakenSubject.OnNext(numCards);
        }

        public void QualityLevelChange(Character character, CharacterQPossession characterQPossession)
        {
            _qualityLevelChangeSubject.OnNext(characterQPossession);
        }

        public void OnEquipThing(Character character, Quality qualityToEquip)
        {
            _equipThingSubject.OnNext(qualityToEquip);
        }

        public void OnUnequipThing(Character character, Quality qualityToEquip)
        {
            _unequipThingSubject.OnNext(qualityToEquip);
        }

        /// <summary>
        /// The only callback that reads from the character: it sends character.Status as it is at
        /// the moment of the call.
        /// </summary>
        public void StatusChange(Character character)
        {
            _statusChangeSubject.OnNext(character.Status);
        }

        public void EquipmentChange(Slot slot)
        {
            _slotChangeSubject.OnNext(slot);
        }

        /// <summary>
        /// The float is sent on unchanged, with no scaling or clamping, so subscribers see whatever
        /// range the caller uses.
        /// </summary>
        public void FuelChange(float percentageThroughFuel)
        {
            _fuelChangeSubject.OnNext(percentageThroughFuel);
        }

        public void HeatChange(int heat)
        {
            _heatChangeSubject.OnNext(heat);
        }

        public void SuppliesChange(float percentageThroughSupplies)
        {
            _suppliesChangeSubject.OnNext(percentageThroughSupplies);
        }

        /// <summary>
        /// Every call emits, even when the docking state has not changed, so subscribers that want
        /// only transitions must filter for them, for example with DistinctUntilChanged.
        /// </summary>
        public void DockingChange(bool isDocked)
        {
            _dockingChangeSubject.OnNext(isDocked);
        }

        /// <summary>
        /// The list reference itself is sent, so any later change the caller makes to that list is
        /// seen by subscribers that keep it.
        /// </summary>
        public void ManifestEffectChange(System.Collections.Generic.List<HeatQualitativeConsequence.ManifestEffect> effects)
        {
            _manifestEffectSubject.OnNext(effects);
        }

        public void CurrentExpChange(int currentExp)
        {
            _currentExpChangeSubject.OnNext(currentExp);
        }

        /// <summary>
        /// Emits the new tutorials flag on WhenTutorialsEnabledChange; as with the other streams,
        /// there is no stored current value to read back.
        /// </summary>
        public void TutorialsEnabledChange(bool active)
        {
            _tutorialsEnabledSubject.OnNext(active);
        }
    }
}
