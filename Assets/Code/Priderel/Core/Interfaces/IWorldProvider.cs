/*
 * Supplies world-scoped content: promoted worlds, default and named settings, the default deck,
 * and lists of personas, root events, decks, acts, settings, domiciles, areas, qualities and
 * living stories. Personas, decks, acts, settings, domiciles and areas each have an overload that
 * takes an explicit World. It also gives the current world, tells whether that world contains a
 * given world-contained entity, and exposes two world flags.
 */
using System.Collections.Generic;


namespace Priderel.Core.Interfaces
{
    public interface IWorldProvider
    {
        IEnumerable<World> GetPromotedWorlds();
        Setting GetDefaultSetting();
        Setting GetDefaultStartingSetting();
        Setting GetNonStandardSetting(string settingName);
        World CurrentWorld();
        bool CurrentWorldContains(IWorldContained worldContainedEntity);
        Deck GetDefaultDeck();
        IList<Persona> GetPersonas();
        IList<Persona> GetPersonas(World world);
        IList<Event> GetRootEvents();
        IList<Deck> GetDecks();
        IList<Act> GetActs();
        IList<Act> GetActs(World world);
        IList<Deck> GetDecks(World world);
        IList<Setting> GetSettings();
        IList<Setting> GetSettings(World world);
        IList<Domicile> GetDomiciles();
        IList<Domicile> GetDomiciles(World world);
        IEnumerable<Area> GetAreas();
        IEnumerable<Area> GetAreas(World world);
        IEnumerable<Quality> GetQualities();
        IEnumerable<Quality> GetMetaQualities();
        IEnumerable<Quality> GetSlotQualities();
        IEnumerable<LivingStory> GetLivingStories();
        bool IsFalstaffWorld();
        bool Is404World { get; }
    }
}
