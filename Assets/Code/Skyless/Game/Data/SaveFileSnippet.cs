/*
 * Summary of one save file: its name, mode, location, region, save time and game version.
 */
using System;
using Newtonsoft.Json;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class SaveFileSnippet
    {
        public string Name;

        public string LegacyMode;

        public string Location;
        public string Region;
        public DateTime SavedOn;
        public string GameVersion;
        /// <summary>
        /// Excluded from Json.NET serialisation, so it is not stored with the other fields.
        /// </summary>
        [JsonIgnore] public string LineageFolderName;
    }
}
