/*
 * Declares save storage for characters: save and load by lineage folder with a major-save flag,
 * save-file snippets, avatar textures, folder counts, the newest save name, a new lineage folder,
 * deletion and world regeneration.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;

namespace Priderel.Core.Provider
{
    public interface ICharacterRepository
    {
        SkylessCharacter SaveOrUpdate(SkylessCharacter character, bool majorSave, string lineageFolder);
        SkylessCharacter LoadCharacter(bool majorSave, string lineageFolder);
        List<SaveFileSnippet> EnsurePresenceOfSnippets();
        SaveFileSnippet ReturnSnippet(string path);
        UnityEngine.Texture2D ReturnAvatarImage(string folderName);
        int SaveFolderCount();
        string GetMostRecentSaveName();
        string GetNewLineageFolder();
        void Delete(SkylessCharacter character);
        void RegenerateWorld(string folder);
    }
}
