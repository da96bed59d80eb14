/*
 * Extends the core character observer with UniRx streams of character changes. Fuel, hull, crew
 * and supplies arrive as float; actions, cards, heat and experience as int. Docking and tutorial
 * flags arrive as bool, and quality, status, equipment and manifest-effect changes arrive as their
 * own types. ObserveQualityChange narrows to one Quality and returns an IDisposable; per Rx
 * convention, disposing it ends that subscription.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using ICharacterObserver = Priderel.Core.Interfaces.Observer.ICharacterObserver;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Player;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ICharacterObservable : ICharacterObserver
    {
        IObservable<int> WhenActionTaken { get; }
        IObservable<int> WhenCardTaken { get; }
        IObservable<CharacterQPossession> WhenQualityLevelChange { get; }
        IObservable<CharacterStatus> WhenStatusChange { get; }
        IObservable<float> WhenFuelChange { get; }
        IObservable<float> WhenHullChange { get; }
        IObservable<float> WhenCrewChange { get; }
        IObservable<float> WhenSuppliesChange { get; }
        IObservable<int> WhenHeatChange { get; }
        IObservable<bool> WhenDockingChange { get; }
        IObservable<Slot> WhenEquipmentChange { get; }
        IObservable<Quality> WhenEquipThing { get; }
        IObservable<Quality> WhenUnequipThing { get; }
        IObservable<bool> WhenTutorialsEnabledChange { get; }
        IDisposable ObserveQualityChange(Quality quality, Action<CharacterQPossession> onNext);
        IObservable<int> WhenCurrentExpChange { get; }
        IObservable<List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange { get; }
    }
}
