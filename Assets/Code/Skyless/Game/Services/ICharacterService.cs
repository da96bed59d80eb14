/*
 * Central character contract. It holds the current SkylessCharacter and creates, saves and loads
 * characters identified by a lineage folder name, with a flag separating major saves from others.
 * It also turns qualities into PossessionPresentation lists for the UI by slot, category, quest or
 * facet. Armaments and weapons come back as IEquipment.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ICharacterService
    {
        SkylessCharacter CurrentCharacter { get; }
        void SetCurrentCharacter(SkylessCharacter character);
        void Save(bool majorPort);
        SkylessCharacter CreateCharacter(string characterName, bool legacyMode, bool skipPersona);
        void CreateNewSave(string characterName, bool legacyMode, string tutorialCharacterLineageFolder, bool tutorialCharacter);
        void SaveAvatar(string lineageFolderName);
        Texture2D LoadAvatar(string lineageFolderName);
        void LoadSave(string lineageFolderName, bool majorSave);
        void LoadMostRecentSave();
        void AttemptToLoadSave(SaveFileSnippet saveSnippet);
        PossessionPresentation GetEquippedQuality(Quality quality);
        List<PossessionPresentation> GetPossessionsForSlot(Quality quality);
        PossessionPresentation GetQuality(Quality quality);
        /// <summary>
        /// params lets callers pass any number of Category values, none included, or a ready array.
        /// </summary>
        List<PossessionPresentation> GetPossessionsForCategories(params Category[] categories);
        List<PossessionPresentation> CreatePossessionPresentationForUnslottedEquipment(Dictionary<int,int> unslottedEquipment);
        List<PossessionPresentation> GetObjectivesForQuest(int questId);
        List<PossessionPresentation> GetCharacterFacets();
        SkylessCharacter GetSave(string lineageFolderName, bool majorSave);
        SkylessCharacter GetMostRecentSave();
        IEquipment GetArmament(SlotType type);
        /// <summary>
        /// The return type is nested in the concrete CharacterService class, so this interface
        /// depends on that implementation type.
        /// </summary>
        CharacterService.LegacyLocationData ReturnLegacyLocationData(string lineageFolder);
        void EnsureCorrectSlotsAreActive();
        void AssignStartingWeapons();
        void MarkPlayerAtDeathScreen(string lineageFolder);
        /// <summary>
        /// Unlike GetArmament, this and ReturnFirstSmallWeapon take the SkylessCharacter to inspect
        /// as an argument.
        /// </summary>
        IEquipment ReturnScoutEquipment(SkylessCharacter character);
        IEquipment ReturnFirstSmallWeapon(SkylessCharacter character);
        void AddRecentHiddenMustEvent(string title);
        void EnsureCorrectVisitorQualityIsSet();
    }
}
