/*
 * Maps a fixed set of named qualities to integer ids and fetches each one from the injected
 * quality repository on demand. Every public id constant pairs with one getter that calls
 * IQualityRepository.Get with that constant, so the repository is the only shared state and
 * nothing is cached between calls. Two helpers work on groups: IsHighwayQuality tests an id
 * against a four-id array, and Officers builds an array of five fetched qualities. A usable
 * repository must be passed to the constructor before any getter is called, since every getter
 * goes through it.
 */
using System.Linq;
using Priderel.Core.DataInterfaces;

namespace Priderel.Core.Provider
{
    public class SkylessWellKnownQualityProvider : IWellKnownQualityProvider
    {
        /// <summary>
        /// Ids run consecutively from 1001 to 1101, one per getter below. Being const, each value
        /// is copied into calling code at compile time, so a changed number reaches other
        /// assemblies only after they are rebuilt; two constants sharing a value would make their
        /// getters return the same quality.
        /// </summary>
        public const int EmanationId = 1001;
        public const int JerusalemId = 1002;
        public const int BrassravenId = 1003;
        public const int KeyOfDreamsId = 1004;
        public const int DateId = 1005;
        public const int FuelId = 1006;
        public const int FuelConsumptionId = 1007;
        public const int SuppliesId = 1008;
        public const int HungerId = 1009;
        public const int HungerPangsId = 1010;
        public const int TerrorId = 1011;
        public const int NightmaresId = 1012;
        public const int HullId = 1013;
        public const int MaxHullId = 1014;
        public const int CrewId = 1015;
        public const int QuartersId = 1016;
        public const int MaxHoldId = 1017;
        public const int OccupiedHoldId = 1018;
        public const int HeatId = 1019;
        public const int CurrentLocomotiveId = 1020;
        public const int LootingLocomotiveId = 1021;
        public const int InCombatId = 1022;
        public const int SovereignsId = 1023;
        public const int IronId = 1024;
        public const int HeartsId = 1025;
        public const int MirrorsId = 1026;
        public const int VeilsId = 1027;
        public const int FirstOfficerId = 1028;
        public const int QuartermasterId = 1029;
        public const int SignallerId = 1030;
        public const int ChiefEngineerId = 1031;
        public const int MascotId = 1032;
        public const int ScoutId = 1033;
        public const int LevelId = 1034;
        public const int LevelSpendId = 1035;
        public const int ExperienceId = 1036;
        public const int ExplorationExperienceId = 1037;
        public const int AddressedAsId = 1038;
        public const int BankStorageId = 1039;
        public const int AdriftId = 1040;
        public const int WeightId = 1041;
        public const int VisitorAlbionId = 1042;
        public const int VisitorBlueKingdomId = 1043;
        public const int VisitorEleutheriaId = 1044;
        public const int VisitorReachId = 1045;
        public const int EngineProblemsId = 1046;
        public const int PetrichorId = 1047;
        public const int InTutorialId = 1048;
        public const int TutorialStageId = 1049;
        public const int ContrabandId = 1050;
        public const int HiddenCompartmentsId = 1051;
        public const int DiningWithTheDeadId = 1052;
        public const int BkSpawnTimerId = 1053;
        public const int BkSpawnStateId = 1054;
        public const int HasViewedAreaListId = 1055;
        public const int DillyId = 1056;
        public const int LoseYourselfId = 1057;
        public const int InfamyId = 1058;
        public const int ParzifalFateId = 1059;
        public const int BerrengarSecretId = 1060;
        public const int TrespassingBoatmanId = 1061;
        public const int WasteWaifId = 1062;
        public const int BurrowersBelowId = 1063;
        public const int StormThatSpeaksId = 1064;
        public const int TacketiesRepId = 1065;
        public const int StoveRepId = 1066;
        public const int DominantInTheReachId = 1067;
        public const int SunStrengthId = 1068;
        public const int GenerationId = 1069;
        public const int WhitlockLegacyId = 1070;
        public const int StainedId = 1071;
        public const int ColdId = 1072;
        public const int ClearId = 1073;
        public const int FlickeringId = 1074;
        public const int LightlessId = 1075;
        public const int CurdledId = 1076;
        public const int FermentedId = 1077;
        public const int WeftEscapeId = 1078;
        public const int OverTheEdgeId = 1079;
        public const int ServiceTerminatesId = 1080;
        public const int SomehowSurvivedId = 1081;
        public const int CriticalDamageId = 1082;
        public const int DiffidentBatId = 1083;
        public const int BigDogId = 1084;
        public const int PangolinId = 1085;
        public const int UselessCatId = 1086;
        public const int SmittenBatId = 1087;
        public const int IntrepidCavyId = 1088;
        public const int RatronautId = 1089;
        public const int ReachPortsId = 1090;
        public const int AlbionPortsId = 1091;
        public const int EleutheriaPortsId = 1092;
        public const int BlueKingdomPortsId = 1093;
        public const int WealthAmbitionId = 1094;
        public const int FameAmbitionId = 1095;
        public const int TruthAmbitionId = 1096;
        public const int CupAmbitionId = 1097;
        public const int CyclopeanOwlId = 1098;
        public const int GrantedOwlId = 1099;
        public const int ObviouslyDeliciousRabbitId = 1100;
        public const int GrantedRabbitId = 1101;

        /// <summary>
        /// The four ids IsHighwayQuality accepts: 1024 to 1027, that is Iron, Hearts, Mirrors and
        /// Veils. Static and readonly, so the reference cannot be reassigned and one array serves
        /// every instance.
        /// </summary>
        private static readonly int[] HighwayQualityIds = { IronId, HeartsId, MirrorsId, VeilsId };

        /// <summary>
        /// Every getter, and Officers through them, reads through this; IsHighwayQuality does not
        /// touch it.
        /// </summary>
        private readonly IQualityRepository _qualityRepository;

        /// <summary>
        /// Stores the repository with no null check, so it must be non-null before any getter is
        /// called; otherwise the first Get throws NullReferenceException.
        /// </summary>
        public SkylessWellKnownQualityProvider(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// Works on ids alone, without a repository call: IsHighwayQuality(HeartsId), that is 1025,
        /// finds it in the array and returns true, while IsHighwayQuality(SovereignsId), 1023, just
        /// below the range, returns false.
        /// </summary>
        public bool IsHighwayQuality(int qualityId)
        {
            return HighwayQualityIds.Contains(qualityId);
        }

        /// <summary>
        /// Makes five repository calls and a new array on every call, in the order FirstOfficer,
        /// ChiefEngineer, Quartermaster, Signaller, Mascot, that is ids 1028, 1031, 1029, 1030,
        /// 1032, not id order; Scout, 1033, is not among them.
        /// </summary>
        public Quality[] Officers()
        {
            return new[] { FirstOfficer(), ChiefEngineer(), Quartermaster(), Signaller(), Mascot() };
        }

        /// <summary>
        /// Every getter from here to the end has this one shape: a single Get with its matching
        /// constant and no caching, so two calls make two repository lookups.
        /// </summary>
        public Quality Emanation()
        {
            return _qualityRepository.Get(EmanationId);
        }

        public Quality Jerusalem()
        {
            return _qualityRepository.Get(JerusalemId);
        }

        public Quality Brassraven()
        {
            return _qualityRepository.Get(BrassravenId);
        }

        public Quality KeyOfDreams()
        {
            return _qualityRepository.Get(KeyOfDreamsId);
        }

        public Quality Date()
        {
            return _qualityRepository.Get(DateId);
        }

        /// <summary>
        /// Fuel (1006) and FuelConsumption (1007) are fetched independently; this class does no
        /// arithmetic between any two qualities.
        /// </summary>
        public Quality Fuel()
        {
            return _qualityRepository.Get(FuelId);
        }

        public Quality FuelConsumption()
        {
            return _qualityRepository.Get(FuelConsumptionId);
        }

        public Quality Supplies()
        {
            return _qualityRepository.Get(SuppliesId);
        }

        public Quality Hunger()
        {
            return _qualityRepository.Get(HungerId);
        }

        public Quality HungerPangs()
        {
            return _qualityRepository.Get(HungerPangsId);
        }

        public Quality Terror()
        {
            return _qualityRepository.Get(TerrorId);
        }

        public Quality Nightmares()
        {
            return _qualityRepository.Get(NightmaresId);
        }

        /// <summary>
        /// Hull and MaxHull (1013, 1014) are separate lookups; nothing here keeps one within the
        /// other.
        /// </summary>
        public Quality Hull()
        {
            return _qualityRepository.Get(HullId);
        }

        public Quality MaxHull()
        {
            return _qualityRepository.Get(MaxHullId);
        }

        public Quality Crew()
        {
            return _qualityRepository.Get(CrewId);
        }

        public Quality Quarters()
        {
            return _qualityRepository.Get(QuartersId);
        }

        public Quality MaxHold()
        {
            return _qualityRepository.Get(MaxHoldId);
        }

        /// <summary>
        /// OccupiedHold (1018) is read like any other quality; this class computes nothing from
        /// MaxHold.
        /// </summary>
        public Quality OccupiedHold()
        {
            return _qualityRepository.Get(OccupiedHoldId);
        }

        public Quality Heat()
        {
            return _qualityRepository.Get(HeatId);
        }

        public Quality CurrentLocomotive()
        {
            return _qualityRepository.Get(CurrentLocomotiveId);
        }

        public Quality LootingLocomotive()
        {
            return _qualityRepository.Get(LootingLocomotiveId);
        }

        public Quality InCombat()
        {
            return _qualityRepository.Get(InCombatId);
        }

        /// <summary>
        /// Sovereigns (1023) sits just below the highway range, so IsHighwayQuality returns false
        /// for it.
        /// </summary>
        public Quality Sovereigns()
        {
            return _qualityRepository.Get(SovereignsId);
        }

        /// <summary>
        /// Iron (1024) opens the highway range; this and the next three getters return the
        /// qualities IsHighwayQuality accepts by id.
        /// </summary>
        public Quality Iron()
        {
            return _qualityRepository.Get(IronId);
        }

        public Quality Hearts()
        {
            return _qualityRepository.Get(HeartsId);
        }

        public Quality Mirrors()
        {
            return _qualityRepository.Get(MirrorsId);
        }

        /// <summary>
        /// Veils (1027) closes the highway range; adding a fifth such quality means editing
        /// HighwayQualityIds, not only writing a getter.
        /// </summary>
        public Quality Veils()
        {
            return _qualityRepository.Get(VeilsId);
        }

        /// <summary>
        /// FirstOfficer through Mascot are the five qualities Officers() fetches, though not in
        /// this order.
        /// </summary>
        public Quality FirstOfficer()
        {
            return _qualityRepository.Get(FirstOfficerId);
        }

        public Quality Quartermaster()
        {
            return _qualityRepository.Get(QuartermasterId);
        }

        public Quality Signaller()
        {
            return _qualityRepository.Get(SignallerId);
        }

        /// <summary>
        /// ChiefEngineer has id 1031 yet comes second in Officers(), right after FirstOfficer.
        /// </summary>
        public Quality ChiefEngineer()
        {
            return _qualityRepository.Get(ChiefEngineerId);
        }

        public Quality Mascot()
        {
            return _qualityRepository.Get(MascotId);
        }

        /// <summary>
        /// Scout (1033) is fetched only by this getter; Officers() stops at Mascot.
        /// </summary>
        public Quality Scout()
        {
            return _qualityRepository.Get(ScoutId);
        }

        /// <summary>
        /// Level, LevelSpend, Experience and ExplorationExperience (1034 to 1037) are independent
        /// lookups; this class relates them in no way.
        /// </summary>
        public Quality Level()
        {
            return _qualityRepository.Get(LevelId);
        }

        public Quality LevelSpend()
        {
            return _qualityRepository.Get(LevelSpendId);
        }

        public Quality Experience()
        {
            return _qualityRepository.Get(ExperienceId);
        }

        public Quality ExplorationExperience()
        {
            return _qualityRepository.Get(ExplorationExperienceId);
        }

        public Quality AddressedAs()
        {
            return _qualityRepository.Get(AddressedAsId);
        }

        public Quality BankStorage()
        {
            return _qualityRepository.Get(BankStorageId);
        }

        public Quality Adrift()
        {
            return _qualityRepository.Get(AdriftId);
        }

        public Quality Weight()
        {
            return _qualityRepository.Get(WeightId);
        }

        /// <summary>
        /// The four Visitor getters (1042 to 1045) each fetch one quality; there is no lookup by
        /// region parameter, so another region needs its own constant and getter.
        /// </summary>
        public Quality VisitorAlbion()
        {
            return _qualityRepository.Get(VisitorAlbionId);
        }

        public Quality VisitorBlueKingdom()
        {
            return _qualityRepository.Get(VisitorBlueKingdomId);
        }

        public Quality VisitorEleutheria()
        {
            return _qualityRepository.Get(VisitorEleutheriaId);
        }

        public Quality VisitorReach()
        {
            return _qualityRepository.Get(VisitorReachId);
        }

        public Quality EngineProblems()
        {
            return _qualityRepository.Get(EngineProblemsId);
        }

        public Quality Petrichor()
        {
            return _qualityRepository.Get(PetrichorId);
        }

        /// <summary>
        /// InTutorial and TutorialStage (1048, 1049) are fetched separately; this class keeps no
        /// tutorial state of its own.
        /// </summary>
        public Quality InTutorial()
        {
            return _qualityRepository.Get(InTutorialId);
        }

        public Quality TutorialStage()
        {
            return _qualityRepository.Get(TutorialStageId);
        }

        public Quality Contraband()
        {
            return _qualityRepository.Get(ContrabandId);
        }

        public Quality HiddenCompartments()
        {
            return _qualityRepository.Get(HiddenCompartmentsId);
        }

        public Quality DiningWithTheDead()
        {
            return _qualityRepository.Get(DiningWithTheDeadId);
        }

        /// <summary>
        /// BkSpawnTimer and BkSpawnState (1053, 1054) are two separate lookups with no link between
        /// them here.
        /// </summary>
        public Quality BkSpawnTimer()
        {
            return _qualityRepository.Get(BkSpawnTimerId);
        }

        public Quality BkSpawnState()
        {
            return _qualityRepository.Get(BkSpawnStateId);
        }

        public Quality HasViewedAreaList()
        {
            return _qualityRepository.Get(HasViewedAreaListId);
        }

        public Quality Dilly()
        {
            return _qualityRepository.Get(DillyId);
        }

        public Quality LoseYourself()
        {
            return _qualityRepository.Get(LoseYourselfId);
        }

        public Quality Infamy()
        {
            return _qualityRepository.Get(InfamyId);
        }

        public Quality ParzifalFate()
        {
            return _qualityRepository.Get(ParzifalFateId);
        }

        public Quality BerrengarSecret()
        {
            return _qualityRepository.Get(BerrengarSecretId);
        }

        public Quality TrespassingBoatman()
        {
            return _qualityRepository.Get(TrespassingBoatmanId);
        }

        public Quality WasteWaif()
        {
            return _qualityRepository.Get(WasteWaifId);
        }

        public Quality BurrowersBelow()
        {
            return _qualityRepository.Get(BurrowersBelowId);
        }

        public Quality StormThatSpeaks()
        {
            return _qualityRepository.Get(StormThatSpeaksId);
        }

        /// <summary>
        /// TacketiesRep and StoveRep (1065, 1066) follow the same single-lookup shape as every
        /// other getter.
        /// </summary>
        public Quality TacketiesRep()
        {
            return _qualityRepository.Get(TacketiesRepId);
        }

        public Quality StoveRep()
        {
            return _qualityRepository.Get(StoveRepId);
        }

        public Quality DominantInTheReach()
        {
            return _qualityRepository.Get(DominantInTheReachId);
        }

        public Quality SunStrength()
        {
            return _qualityRepository.Get(SunStrengthId);
        }

        public Quality Generation()
        {
            return _qualityRepository.Get(GenerationId);
        }

        public Quality WhitlockLegacy()
        {
            return _qualityRepository.Get(WhitlockLegacyId);
        }

        /// <summary>
        /// Stained through Fermented (1071 to 1077) are seven consecutive ids, each returned by its
        /// own getter, with no grouping helper like IsHighwayQuality.
        /// </summary>
        public Quality Stained()
        {
            return _qualityRepository.Get(StainedId);
        }

        public Quality Cold()
        {
            return _qualityRepository.Get(ColdId);
        }

        public Quality Clear()
        {
            return _qualityRepository.Get(ClearId);
        }

        public Quality Flickering()
        {
            return _qualityRepository.Get(FlickeringId);
        }

        public Quality Lightless()
        {
            return _qualityRepository.Get(LightlessId);
        }

        public Quality Curdled()
        {
            return _qualityRepository.Get(CurdledId);
        }

        public Quality Fermented()
        {
            return _qualityRepository.Get(FermentedId);
        }

        public Quality WeftEscape()
        {
            return _qualityRepository.Get(WeftEscapeId);
        }

        public Quality OverTheEdge()
        {
            return _qualityRepository.Get(OverTheEdgeId);
        }

        public Quality ServiceTerminates()
        {
            return _qualityRepository.Get(ServiceTerminatesId);
        }

        public Quality SomehowSurvived()
        {
            return _qualityRepository.Get(SomehowSurvivedId);
        }

        public Quality CriticalDamage()
        {
            return _qualityRepository.Get(CriticalDamageId);
        }

        /// <summary>
        /// DiffidentBat through Ratronaut take ids 1083 to 1089; each is one Get call with its
        /// constant.
        /// </summary>
        public Quality DiffidentBat()
        {
            return _qualityRepository.Get(DiffidentBatId);
        }

        public Quality BigDog()
        {
            return _qualityRepository.Get(BigDogId);
        }

        public Quality Pangolin()
        {
            return _qualityRepository.Get(PangolinId);
        }

        public Quality UselessCat()
        {
            return _qualityRepository.Get(UselessCatId);
        }

        public Quality SmittenBat()
        {
            return _qualityRepository.Get(SmittenBatId);
        }

        public Quality IntrepidCavy()
        {
            return _qualityRepository.Get(IntrepidCavyId);
        }

        public Quality Ratronaut()
        {
            return _qualityRepository.Get(RatronautId);
        }

        /// <summary>
        /// The four Ports getters (1090 to 1093) list Reach first, unlike the Visitor getters,
        /// which start with Albion; only the constant passed to Get matters, not the order.
        /// </summary>
        public Quality ReachPorts()
        {
            return _qualityRepository.Get(ReachPortsId);
        }

        public Quality AlbionPorts()
        {
            return _qualityRepository.Get(AlbionPortsId);
        }

        public Quality EleutheriaPorts()
        {
            return _qualityRepository.Get(EleutheriaPortsId);
        }

        public Quality BlueKingdomPorts()
        {
            return _qualityRepository.Get(BlueKingdomPortsId);
        }

        /// <summary>
        /// Wealth, Fame, Truth and Cup ambitions (1094 to 1097) are four separate lookups; no
        /// helper here returns them as a group.
        /// </summary>
        public Quality WealthAmbition()
        {
            return _qualityRepository.Get(WealthAmbitionId);
        }

        public Quality FameAmbition()
        {
            return _qualityRepository.Get(FameAmbitionId);
        }

        public Quality TruthAmbition()
        {
            return _qualityRepository.Get(TruthAmbitionId);
        }

        public Quality CupAmbition()
        {
            return _qualityRepository.Get(CupAmbitionId);
        }

        /// <summary>
        /// CyclopeanOwl and GrantedOwl (1098, 1099), like the two rabbit getters after them, are
        /// fetched one by one with no pairing logic.
        /// </summary>
        public Quality CyclopeanOwl()
        {
            return _qualityRepository.Get(CyclopeanOwlId);
        }

        public Quality GrantedOwl()
        {
            return _qualityRepository.Get(GrantedOwlId);
        }

        public Quality ObviouslyDeliciousRabbit()
        {
            return _qualityRepository.Get(ObviouslyDeliciousRabbitId);
        }

        /// <summary>
        /// GrantedRabbit holds the highest id, 1101; a new quality needs a distinct constant and a
        /// getter of the same shape, since nothing checks for clashes.
        /// </summary>
        public Quality GrantedRabbit()
        {
            return _qualityRepository.Get(GrantedRabbitId);
        }
    }
}
