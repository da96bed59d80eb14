/*
 * Tracks which DLC items the player owns and gives their in-game rewards to the current character.
 * Ownership lives in one dictionary keyed by DlcItems. It is filled either by InitDlcDictionary,
 * which sets all entries to false so FlagDlcAsOwned can mark items, or by CheckSystemForDlc, which
 * reads a marker file for each item from disk. AssignDlcItems then walks the dictionary and grants
 * qualities for the owl and rabbit items marked owned. It must therefore run after the dictionary
 * is filled and while the character service has a current character.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class DlcService : IDlcService
    {
        [Inject] private ICharacterService _characterService;
        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;

        public const string SaveExt = ".dlc";
        
        private DlcItems _dlcItems;
        /// <summary>
        /// Both InitDlcDictionary and CheckSystemForDlc replace this dictionary whole. It starts
        /// empty, and AssignDlcItems treats an empty dictionary as not yet initialised.
        /// </summary>
        private Dictionary<DlcItems, bool> DlcOwnership = new Dictionary<DlcItems, bool>();


        /// <summary>
        /// Gives every enum value an entry set to false, discarding the earlier dictionary, so any
        /// FlagDlcAsOwned calls made before this are lost.
        /// </summary>
        public void InitDlcDictionary()
        {
            DlcOwnership = new Dictionary<DlcItems, bool>();
            foreach (DlcItems item in System.Enum.GetValues(typeof(DlcItems)))
            {
                DlcOwnership.Add(item, false);
            }
        }
        
        public void FlagDlcAsOwned(DlcItems item)
        {
            Debug.Log("flagging as owned: " + item);
            // The indexer adds the key when it is missing, so this also works on the empty
            // starting dictionary.
            DlcOwnership[item] = true;
        }
        
        public void CheckSystemForDlc()
        {
            DlcOwnership = new Dictionary<DlcItems, bool>();
            
            // Editor runs read from a DLC Binaries folder and builds read from a dlc folder;
            // Path.GetFullPath resolves both against the working directory.
            var filepathPath = Path.GetFullPath(Application.isEditor ? ".\\DLC Binaries\\" : ".\\dlc\\");
            // These replacements strip leftover dot segments, collapse doubled separators and
            // finally turn every backslash into a forward slash. The result ends in a slash, ready
            // for the item name to be appended.
            filepathPath = filepathPath.Replace(".\\", string.Empty);
            filepathPath = filepathPath.Replace("./", string.Empty);
            filepathPath = filepathPath.Replace("\\\\", "\\");
            filepathPath = filepathPath.Replace("\\\\", "\\");
            filepathPath = filepathPath.Replace("\\/", "\\");
            filepathPath = filepathPath.Replace("/\\", "\\");
            filepathPath = filepathPath.Replace("//", "\\");
            filepathPath = filepathPath.Replace("\\", "/");

            foreach (DlcItems item in Enum.GetValues(typeof(DlcItems)))
            {
                // Example: for OwlScout the folder checked is the dlc folder plus OwlScout, and
                // IsDlcValid then looks for OwlScout.dlc inside it.
                var pathToCheck = filepathPath + item;
                DlcOwnership[item] = IsDlcValid(pathToCheck, item.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the item's folder and file both exist and the file deserialises
        /// to a DlcItemData whose Name equals the enum name exactly. A missing folder or file
        /// returns false without reading anything.
        /// </summary>
        private bool IsDlcValid(string path, string nameCheck)
        {
            var _myPath = path;
            if (!Directory.Exists(_myPath))
                return false;

            _myPath += "\\" + nameCheck + SaveExt;
            _myPath = _myPath.Replace("\\", "/");
            
            if (!File.Exists(_myPath)) return false;
 
 
            var Bf = new BinaryFormatter ();
            // The binder limits deserialisation to DlcItemData. Any other type in the stream makes
            // Deserialize throw SerializationException, which is not caught in this class.
            Bf.Binder = new DlcItemDataBinder();
            var FS = new FileStream(_myPath, FileMode.Open);
            // The as cast yields null when the root object is not a DlcItemData, and the return
            // check below turns that into false.
            var DDIp1 = Bf.Deserialize (FS) as DlcItemData;

            FS.Close();

            return (DDIp1 != null && DDIp1.Name != null && DDIp1.Name == nameCheck);
        }
        
        public void AssignDlcItems()
        {
            var log = "Dlc Owned:\n";
            // An empty dictionary means neither initialiser ran. It is filled with all-false
            // entries, so this call grants no rewards.
            if (DlcOwnership.Count <= 0)
            {
                if (!Application.isEditor)
                {
                    Debug.Log("Warning! Dlc Dictionary Wasn't Initialised!");
                }

                InitDlcDictionary();
            }
            // Only OwlScout and RabbitMascot have reward handlers; other owned items are neither
            // logged nor granted.
            foreach (var dlc in DlcOwnership)
            {
                if (dlc.Key == DlcItems.OwlScout
                    && dlc.Value == true)
                {
                    log += dlc.Key + "\n";
                    OwlDlc();
                }

                if (dlc.Key == DlcItems.RabbitMascot
                    && dlc.Value == true)
                {
                    log += dlc.Key + "\n";
                    RabbitDlc();
                }
            }
            
            Debug.Log(log);
        }

        /// <summary>
        /// GrantedOwl marks that the owl was handed out. A character already holding CyclopeanOwl
        /// gets only the marker. One with no owl, none banked and no marker gets both. Once the
        /// marker exists nothing is given again, and an owl held only in BankedItems with no marker
        /// leads to no grant.
        /// </summary>
        private void OwlDlc()
        {
            if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.CyclopeanOwl())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedOwl()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedOwl(), 1);
            }
            if (!_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.CyclopeanOwl())
                && !_characterService.CurrentCharacter.BankedItems.ContainsKey(_wellKnownQualityProvider.CyclopeanOwl())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedOwl()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.CyclopeanOwl(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedOwl(), 1);
            }
        }

        /// <summary>
        /// Follows the same rules as OwlDlc, with ObviouslyDeliciousRabbit as the item and
        /// GrantedRabbit as the marker.
        /// </summary>
        private void RabbitDlc()
        {
            if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.ObviouslyDeliciousRabbit())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedRabbit()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedRabbit(), 1);
            }
            if (!_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.ObviouslyDeliciousRabbit())
                && !_characterService.CurrentCharacter.BankedItems.ContainsKey(_wellKnownQualityProvider.ObviouslyDeliciousRabbit())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedRabbit()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.ObviouslyDeliciousRabbit(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedRabbit(), 1);
            }
        }

        /// <summary>
        /// Maps the one expected type name to DlcItemData, comparing only the full type name and
        /// ignoring the assembly name.
        /// </summary>
        private sealed class DlcItemDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(DlcItemData).FullName)
                {
                    return typeof(DlcItemData);
                }

                throw new SerializationException("Unexpected type in dlc file: " + typeName);
            }
        }
    }
}
