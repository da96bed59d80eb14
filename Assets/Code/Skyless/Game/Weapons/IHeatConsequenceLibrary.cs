/*
 * Supplies heat qualitative consequences as a sequence through its single getter.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Player;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public interface IHeatConsequenceLibrary
    {
        IEnumerable<HeatQualitativeConsequence> GetConsequences();
    }
}
