/*
 * Vessel kinds: Unnamed is fixed at 0, and because no other member has an explicit value, the rest
 * are numbered 1 to 29 in declaration order.
 */
#pragma warning disable 1591

namespace Skyless.Assets.Code.Skyless.Game.Enums
{
    public enum NamedVesselType
    {
        Unnamed = 0,
        TacketyScout,
        EnduringDreadnought,
        GloriousDreadnought,
        AlbionMarauder,
        DerangedDreadnought,
        Douser,
        GraveRobber,
        EmpyreanOutrider,
        ReachMarauder,
        StarMaddenedExplorer,
        StarSearedExplorer,
        Cantankeri,
        BullCantankeri,
        ChoristerBees,
        Curator,
        Griever,
        ScornFluke,
        ScriveSpinster,
        SeniorScriveSpinster,
        Undeparted,
        Wreck,
        EateroftheDead,
        SpiriferEngine,
        LogosofthePropriety,
        LogosoftheVisitation,
        LogosofthePerfection,
        MinistryMonitor,
        TacketyLiberator,
        /// <summary>
        /// Adding members at the end keeps the earlier values; inserting one above would renumber
        /// every member after it.
        /// </summary>
        ColonisedCantankeri
    }
}
