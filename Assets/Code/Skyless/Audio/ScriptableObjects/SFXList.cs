/*
 * Asset cataloguing the game's sound effects by use: general, discoveries and UI. SoundDefinition
 * entries carry clip variants, a dB level and a loop flag. Plain AudioClip entries carry only the
 * clip. The terror and wonder loops get their own dB fields instead.
 */
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects
{
    public class SFXList : ScriptableObject
    {
        [Header("General")]
        public SoundDefinition UseSupplies;
        public AudioClip DiscoverLabel;

        public AudioClip TerrorSpike;
        public AudioClip LogMessage, NothingFoundMessage;

        public AudioClip TerrorLoop;
        /// <summary>
        /// Decibel levels for the two loops, limited in the inspector to -96 through 0.
        /// </summary>
        [Range(-96, 0)]
        public float TerrorLoopVolumedB = 0f;

        public AudioClip WonderLoop;
        [Range(-96, 0)]
        public float WonderLoopVolumedB = 0f;

        [Header("Discoveries")]
        public SoundDefinition DefaultInteract;
        public SoundDefinition DefaultLoot;
        public SoundDefinition DefaultBreakOpen;
        public SoundDefinition DefaultSmashThrough;
        public SoundDefinition InteractMine;
        public SoundDefinition InteractHarvest;
        public SoundDefinition FirstTimePortTerrorReduction;

        [Header("UI")]
        public SoundDefinition ButtonClick;
        public SoundDefinition Equip;
        public SoundDefinition Unequip;

        public AudioClip ChartOpen;
        public AudioClip ChartClose;

        public AudioClip ChallengeFail;
        public AudioClip ChallengePartialFail;
        public AudioClip ChallengeSuccess;

        public SoundDefinition ShopPurchase;
        public SoundDefinition ActionUnavailable;
        public SoundDefinition AreaListClick;
        public AudioClip FacetSelect;

        public SoundDefinition HeadlightsOn;
        public SoundDefinition HeadlightsOff;
    }
}
