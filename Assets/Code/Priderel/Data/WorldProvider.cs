/*
 * Provides the IWorldProvider entry point that hands out the current World. It holds no
 * dependencies or cached state, so each call builds its world from scratch.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Interfaces;

namespace Skyless.Assets.Code.Priderel.Data {
    public class WorldProvider : IWorldProvider {
        
        public WorldProvider() {
             
        }

        /// <summary>
        /// Each call returns a separate new World, so changes made to one result are not seen
        /// through a later call.
        /// </summary>
        public World CurrentWorld() {
            return new World();
        }

        /// <summary>
        /// Only this class can set Is404World and nothing here assigns it, so it reads as the bool
        /// default, false.
        /// </summary>
        public bool Is404World { get; private set; }
        public IEnumerable<World> GetPromotedWorlds() { throw new NotImplementedException(); }
        public Setting GetDefaultSetting() { throw new NotImplementedException(); }
        public Setting GetDefaultStartingSetting() { throw new NotImplementedException(); }
        public Setting GetNonStandardSetting(string settingName) { throw new NotImplementedException(); }
        public bool CurrentWorldContains(IWorldContained worldContainedEntity) { throw new NotImplementedException(); }
        public Deck GetDefaultDeck() { throw new NotImplementedException(); }
        public IList<Persona> GetPersonas() { throw new NotImplementedException(); }
        public IList<Persona> GetPersonas(World world) { throw new NotImplementedException(); }
        public IList<Event> GetRootEvents() { throw new NotImplementedException(); }
        public IList<Deck> GetDecks() { throw new NotImplementedException(); }
        public IList<Act> GetActs() { throw new NotImplementedException(); }
        public IList<Act> GetActs(World world) { throw new NotImplementedException(); }
        public IList<Deck> GetDecks(World world) { throw new NotImplementedException(); }
        public IList<Setting> GetSettings() { throw new NotImplementedException(); }
        public IList<Setting> GetSettings(World world) { throw new NotImplementedException(); }
        public IList<Domicile> GetDomiciles() { throw new NotImplementedException(); }
        public IList<Domicile> GetDomiciles(World world) { throw new NotImplementedException(); }
        public IEnumerable<Area> GetAreas() { throw new NotImplementedException(); }
        public IEnumerable<Area> GetAreas(World world) { throw new NotImplementedException(); }
        public IEnumerable<Quality> GetQualities() { throw new NotImplementedException(); }
        public IEnumerable<Quality> GetMetaQualities() { throw new NotImplementedException(); }
        public IEnumerable<Quality> GetSlotQualities() { throw new NotImplementedException(); }
        public IEnumerable<LivingStory> GetLivingStories() { throw new NotImplementedException(); }
        public bool IsFalstaffWorld() { throw new NotImplementedException(); }
    }
}
