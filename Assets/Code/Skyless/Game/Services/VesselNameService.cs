/*
 * Hands out names for named vessels from two name pools and limits how often each vessel type may
 * be displayed. InitVesselNameService must be called before use: it refills both pools from
 * VesselNames and marks every NamedVesselType as available. ReturnBackerVesselName draws a random
 * name from a pool and removes it, and RelinquishVesselName puts a name back. ReturnNameForType
 * gives the fixed display label of a type. CanDisplayType reports whether a type is available and,
 * when it is, blocks it until a UniRx timer set from the configured cooldown re-enables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using UniRx;
using UnityEngine;
using Zenject;
using Observable = UniRx.Observable;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public class VesselNameService : IVesselNameService
    {
        /// <summary>
        /// Filled by Zenject field injection after the empty constructor runs; only the cooldown
        /// reads it.
        /// </summary>
        [Inject]
        private IConfiguration _configuration;
        /// <summary>
        /// True means the type may be displayed now. The initializer leaves the dictionary empty,
        /// and indexing a missing key throws KeyNotFoundException, so CanDisplayType throws until
        /// InitVesselNameService has added every enum value.
        /// </summary>
        private Dictionary<NamedVesselType, bool> AvailableTypes = new Dictionary<NamedVesselType, bool>();

        /// <summary>
        /// These are the pools of unused names. An entry is removed when it is handed out and added
        /// back when it is relinquished, so a drawn entry cannot be drawn again in between.
        /// </summary>
        private List<string> TacketyNames = new List<string>();
        private List<string> London = new List<string>();

        /// <summary>
        /// The constructor does nothing, so the pools and flags stay empty until
        /// InitVesselNameService runs.
        /// </summary>
        public VesselNameService()
        {
        }

        public void InitVesselNameService()
        {
            TacketyNames = new List<string>();
            // ToList makes a fresh list from the static names, so removing names never changes
            // VesselNames itself. Calling this method again refills both pools and marks every
            // type available.
            TacketyNames = VesselNames.Tackety.ToList();

            London = new List<string>();
            London = VesselNames.London.ToList();

            AvailableTypes = new Dictionary<NamedVesselType, bool>();
            foreach (NamedVesselType type in (NamedVesselType[])Enum.GetValues(typeof(NamedVesselType)))
            {
                AvailableTypes.Add(type, true);
            }
        }

        /// <summary>
        /// Draws a name without replacement. Returns an empty string for types that have no pool
        /// and when the chosen pool has run out.
        /// </summary>
        public string ReturnBackerVesselName(NamedVesselType type)
        {
            string vesselName = String.Empty;
            int index = 0;

            switch (type)
            {
                case NamedVesselType.Unnamed:
                    break;
                case NamedVesselType.Wreck:
                    // UnityEngine.Random.Range with int arguments excludes the upper bound, so
                    // this yields 1 or 2 with even odds. 1 draws from the Tackety pool and 2 from
                    // the London pool.
                    int random = UnityEngine.Random.Range(1, 3);
                    if(random==1)
                    {
                        // An empty chosen pool returns the empty name at once; a wreck does not
                        // fall back to the other pool.
                        if(TacketyNames.Count==0)
                        {
                            return vesselName;
                        }

                        // Range(0, Count) gives an index from 0 to Count - 1. The name is removed
                        // after it is read, so it cannot be drawn again until it is relinquished.
                        index = UnityEngine.Random.Range(0, TacketyNames.Count);
                        vesselName = TacketyNames[index];
                        TacketyNames.RemoveAt(index);
                    }
                    else
                    {
                        if (London.Count == 0)
                        {
                            return vesselName;
                        }

                        index = UnityEngine.Random.Range(0, London.Count);
                        vesselName = London[index];
                        London.RemoveAt(index);
                    }
                    break;
                // Tackety scouts draw only from the Tackety pool.
                case NamedVesselType.TacketyScout:
                    if(TacketyNames.Count==0)
                    {
                        return vesselName;
                    }

                    index = UnityEngine.Random.Range(0, TacketyNames.Count);
                    vesselName = TacketyNames[index];
                    TacketyNames.RemoveAt(index);
                    break;
                // Both dreadnought types share the London pool.
                case NamedVesselType.EnduringDreadnought:
                case NamedVesselType.GloriousDreadnought:
                    if (London.Count == 0)
                    {
                        return vesselName;
                    }

                    index = UnityEngine.Random.Range(0, London.Count);
                    vesselName = London[index];
                    London.RemoveAt(index);
                    break;
                // Every type from here to the default has no pool, so vesselName stays empty.
                case NamedVesselType.AlbionMarauder:
                    break;
                case NamedVesselType.DerangedDreadnought:
                    break;
                case NamedVesselType.Douser:
                    break;
                case NamedVesselType.GraveRobber:
                    break;
                case NamedVesselType.EmpyreanOutrider:
                    break;
                case NamedVesselType.ReachMarauder:
                    break;
                case NamedVesselType.StarMaddenedExplorer:
                    break;
                case NamedVesselType.StarSearedExplorer:
                    break;
                case NamedVesselType.Cantankeri:
                    break;
                case NamedVesselType.BullCantankeri:
                    break;
                case NamedVesselType.ChoristerBees:
                    break;
                case NamedVesselType.Curator:
                    break;
                case NamedVesselType.Griever:
                    break;
                case NamedVesselType.ScornFluke:
                    break;
                case NamedVesselType.ScriveSpinster:
                    break;
                case NamedVesselType.SeniorScriveSpinster:
                    break;
                case NamedVesselType.Undeparted:
                    break;
                case NamedVesselType.EateroftheDead:
                    break;
                case NamedVesselType.SpiriferEngine:
                    break;
                case NamedVesselType.LogosofthePropriety:
                    break;
                case NamedVesselType.LogosoftheVisitation:
                    break;
                case NamedVesselType.LogosofthePerfection:
                    break;
                case NamedVesselType.MinistryMonitor:
                    break;
                case NamedVesselType.TacketyLiberator:
                    break;
                case NamedVesselType.ColonisedCantankeri:
                    break;
                default:
                    break;
            }

            return vesselName;
        }

        /// <summary>
        /// Returns a name to the pool its type draws from, and skips it if that pool already holds
        /// it, so the pool gains no duplicate. There is no Wreck case, so a Wreck type goes to the
        /// default and adds its name to neither pool.
        /// </summary>
        public void RelinquishVesselName(NamedVesselType type, string vesselName)
        {
            switch (type)
            {
                case NamedVesselType.Unnamed:
                    break;
                case NamedVesselType.TacketyScout:
                    if(TacketyNames.Contains(vesselName))
                    {
                        return;
                    }
                    TacketyNames.Add(vesselName);
                    break;
                // Both dreadnought types give their names back to the London pool, the same pool
                // they draw from.
                case NamedVesselType.EnduringDreadnought:
                case NamedVesselType.GloriousDreadnought:
                    if (London.Contains(vesselName))
                    {
                        return;
                    }
                    London.Add(vesselName);
                    break;
                // The remaining types never draw a name, so there is nothing to give back.
                case NamedVesselType.AlbionMarauder:
                    break;
                case NamedVesselType.DerangedDreadnought:
                    break;
                case NamedVesselType.Douser:
                    break;
                case NamedVesselType.GraveRobber:
                    break;
                case NamedVesselType.EmpyreanOutrider:
                    break;
                case NamedVesselType.ReachMarauder:
                    break;
                case NamedVesselType.StarMaddenedExplorer:
                    break;
                case NamedVesselType.StarSearedExplorer:
                    break;
                case NamedVesselType.Cantankeri:
                    break;
                case NamedVesselType.BullCantankeri:
                    break;
                case NamedVesselType.ChoristerBees:
                    break;
                case NamedVesselType.Curator:
                    break;
                case NamedVesselType.Griever:
                    break;
                case NamedVesselType.ScornFluke:
                    break;
                case NamedVesselType.ScriveSpinster:
                    break;
                case NamedVesselType.SeniorScriveSpinster:
                    break;
                case NamedVesselType.Undeparted:
                    break;
                case NamedVesselType.EateroftheDead:
                    break;
                case NamedVesselType.SpiriferEngine:
                    break;
                case NamedVesselType.LogosofthePropriety:
                    break;
                case NamedVesselType.LogosoftheVisitation:
                    break;
                case NamedVesselType.LogosofthePerfection:
                    break;
                case NamedVesselType.MinistryMonitor:
                    break;
                case NamedVesselType.TacketyLiberator:
                    break;
                case NamedVesselType.ColonisedCantankeri:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a type to its fixed display label. Unnamed, Wreck and any value not listed get an
        /// empty string.
        /// </summary>
        public string ReturnNameForType(NamedVesselType type)
        {
            string vesselName = String.Empty;
            switch (type)
            {
                case NamedVesselType.Unnamed:
                    break;
                case NamedVesselType.TacketyScout:
                    vesselName = "Tackety Scout";
                    break;
                case NamedVesselType.EnduringDreadnought:
                    vesselName = "Enduring Dreadnought";
                    break;
                case NamedVesselType.GloriousDreadnought:
                    vesselName = "Glorious Dreadnought";
                    break;
                case NamedVesselType.AlbionMarauder:
                    vesselName = "Albion Marauder";
                    break;
                case NamedVesselType.DerangedDreadnought:
                    vesselName = "Deranged Dreadnought";
                    break;
                case NamedVesselType.Douser:
                    vesselName = "Douser";
                    break;
                // The label does not always follow the enum name: GraveRobber shows as
                // Resurrectionist.
                case NamedVesselType.GraveRobber:
                    vesselName = "Resurrectionist";
                    break;
                case NamedVesselType.EmpyreanOutrider:
                    vesselName = "Empyrean Outrider";
                    break;
                case NamedVesselType.ReachMarauder:
                    vesselName = "Reach Marauder";
                    break;
                case NamedVesselType.StarMaddenedExplorer:
                    vesselName = "Star Maddened Explorer";
                    break;
                case NamedVesselType.StarSearedExplorer:
                    vesselName = "Star Seared Explorer";
                    break;
                case NamedVesselType.Cantankeri:
                    vesselName = "Cantankeri";
                    break;
                case NamedVesselType.BullCantankeri:
                    vesselName = "Bull Cantankeri";
                    break;
                case NamedVesselType.ChoristerBees:
                    vesselName = "Chorister Bees";
                    break;
                case NamedVesselType.Curator:
                    vesselName = "Curator";
                    break;
                case NamedVesselType.Griever:
                    vesselName = "Griever";
                    break;
                case NamedVesselType.ScornFluke:
                    vesselName = "Scorn Fluke";
                    break;
                case NamedVesselType.ScriveSpinster:
                    vesselName = "Scrive-Spinster";
                    break;
                // SeniorScriveSpinster likewise shows as Senior Scrivener.
                case NamedVesselType.SeniorScriveSpinster:
                    vesselName = "Senior Scrivener";
                    break;
                case NamedVesselType.Undeparted:
                    vesselName = "Undeparted";
                    break;
                case NamedVesselType.EateroftheDead:
                    vesselName = "Eater of the Dead";
                    break;
                case NamedVesselType.SpiriferEngine:
                    vesselName = "Spirifer Engine";
                    break;
                case NamedVesselType.LogosofthePropriety:
                    vesselName = "Logos of the Propriety";
                    break;
                case NamedVesselType.LogosoftheVisitation:
                    vesselName = "Logos of the Visitation";
                    break;
                case NamedVesselType.LogosofthePerfection:
                    vesselName = "Logos of the Perfection";
                    break;
                case NamedVesselType.MinistryMonitor:
                    vesselName = "Ministry Monitor";
                    break;
                case NamedVesselType.TacketyLiberator:
                    vesselName = "Tackety Liberator";
                    break;
                case NamedVesselType.ColonisedCantankeri:
                    vesselName = "Colonised Cantankeri";
                    break;
                default:
                    break;
            }

            return vesselName;
        }

        /// <summary>
        /// Checking availability also uses it up: a true result starts the cooldown, so a second
        /// call for the same type right away returns false until the timer fires.
        /// </summary>
        public bool CanDisplayType(NamedVesselType type)
        {
            if(!AvailableTypes[type])
            {
                return false;
            }
            StartTypesCooldown(type);
            return true;
        }

        private void StartTypesCooldown(NamedVesselType type)
        {
            // UniRx Observable.Timer emits once after cooldownTime seconds, and the subscription
            // then sets the flag back to true; a cooldown of 5 keeps the type unavailable for 5
            // seconds. The subscription is not kept, so nothing here cancels it, and it still
            // fires after InitVesselNameService resets the flags.
            float cooldownTime = _configuration.AgentTypeNameCooldown;
            var timerObservable = Observable.Timer(TimeSpan.FromSeconds(cooldownTime));
            timerObservable.Subscribe(x => TypeBecomesAvailableAgain(type));
            AvailableTypes[type] = false;
        }

        /// <summary>
        /// This timer callback only restores the flag; it does not touch the name pools.
        /// </summary>
        private void TypeBecomesAvailableAgain(NamedVesselType type)
        {
            AvailableTypes[type] = true;
        }
    }
}
