/*
 * Keeps static, editor-side id-to-name lookups for areas, settings, qualities and decks, each read
 * from a binary TextAsset under the Resources "Content/" folder. The static constructor builds a
 * Zenject container whose singleton bindings supply the repositories the getters resolve. Each
 * getter returns its cached dictionary if one is set, otherwise it loads and parses the asset and
 * stores the result in its public property. Because those properties have public setters,
 * assigning null to one makes the next call reload it.
 */
using System.Collections.Generic;
using System.IO;
using Priderel.Data;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using UnityEngine;
using Zenject;
using Priderel.Core;
using Priderel.Core.DataInterfaces;

public static class EditorController
{
    public static bool isReady { get; set; }
    public static Dictionary<int, string> Areas { get; set; }

    public static Dictionary<int, string> Settings { get; set; }

    public static Dictionary<int, string> Qualities { get; set; }

    public static Dictionary<int, string> Decks { get; set; }

    private static IAreaRepository _areaRepository;
    private static IQualityRepository _qualityRepository;
    private static ISettingRepository _settingRepository;
    private static bool _settingUpAreasAndSettings;
    public static DiContainer DiContainer;

    /// <summary>
    /// The static constructor runs before any member is first used, so every getter finds the
    /// container built.
    /// </summary>
    static EditorController()
    {
        BuildContainer();
    }

    private static void BuildContainer()
    {
        DiContainer = new DiContainer();

        DiContainer.BindInterfacesAndSelfTo<AreaRepository>().AsSingle();
        DiContainer.BindInterfacesAndSelfTo<BinarySerializationService>().AsSingle();
        DiContainer.BindInterfacesAndSelfTo<FileHelper>().AsSingle();
        // Configuration comes from a ScriptableObject asset loaded through Resources at this path
        // rather than from a constructed class.
        DiContainer.Bind<IConfiguration>()
            .To<Configuration>().FromScriptableObjectResource("Configuration/Skyless Configuration").AsSingle();
        DiContainer.BindInterfacesAndSelfTo<ConsoleLogger>().AsSingle();
        DiContainer.BindInterfacesAndSelfTo<QualityRepository>().AsSingle();
        DiContainer.BindInterfacesAndSelfTo<SettingRepository>().AsSingle();
        DiContainer.BindInterfacesAndSelfTo<ExchangeRepository>().AsSingle();
    }

    public static Dictionary<int, string> GetSettings()
    {
        if (Settings != null)
        {
            return Settings;
        }

        _settingRepository = DiContainer.Resolve<ISettingRepository>();

        // The request's asset is read right away, so the load is effectively used synchronously.
        var resourceRequest = Resources.LoadAsync<TextAsset>("Content/settings");

        // Only this getter wraps its stream in a using block that disposes it after parsing.
        using (Stream stream = new MemoryStream(((TextAsset)resourceRequest.asset).bytes))
        {
            Settings = _settingRepository.GetNamesAndIds(new BinaryReader(stream));
        }

        return Settings;
    }

    public static Dictionary<int, string> GetAreas()
    {
        if (Areas != null)
        {
            return Areas;
        }

        // The binding is a singleton, so every resolve returns the same repository instance.
        _areaRepository = DiContainer.Resolve<IAreaRepository>();

        var resourceRequest = Resources.LoadAsync<TextAsset>("Content/areas");
        Stream stream = new MemoryStream(((TextAsset) resourceRequest.asset).bytes);
        Areas = _areaRepository.GetNamesAndIds(new BinaryReader(stream));

        return Areas;
    }

    public static Dictionary<int, string> GetDecks()
    {
        if (Decks != null)
        {
            return Decks;
        }

        // The dictionary is stored before parsing, so if deserialization throws, later calls
        // return whatever was added so far instead of retrying.
        Decks = new Dictionary<int, string>();

        var resourceRequest = Resources.LoadAsync<TextAsset>("Content/events");
        Stream stream = new MemoryStream(((TextAsset) resourceRequest.asset).bytes);
        var reader = new BinaryReader(stream);
        var events = BinarySerializer.BinarySerializer_Event.DeserializeCollection(reader);

        foreach (var event_ in events)
        {
            // Deck names come from events, and several events can share a deck; the first event
            // seen for an id sets its name, so events with deck ids 3, 3 and 5 produce two
            // entries.
            if (!Decks.ContainsKey(event_.Deck.Id))
            {
                Decks.Add(event_.Deck.Id, event_.Deck.Name);
            }
        }

        return Decks;
    }

    public static Dictionary<int, string> GetQualities()
    {
        if (Qualities != null)
        {
            return Qualities;
        }

        _qualityRepository = DiContainer.Resolve<IQualityRepository>();

        var resourceRequest = Resources.LoadAsync<TextAsset>("Content/qualities");
        Stream stream = new MemoryStream(((TextAsset)resourceRequest.asset).bytes);
        Qualities = _qualityRepository.GetNamesAndIds(new BinaryReader(stream));

        return Qualities;
    }
}
