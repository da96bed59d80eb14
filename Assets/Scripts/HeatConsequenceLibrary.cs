/*
 * Asset made from the inspector menu that holds heat consequence assets and hands its array, as
 * stored, to IHeatConsequenceLibrary callers.
 */
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ConsequenceLibrary", menuName = "Skyless Objects/Heat/New HeatC Library", order = 1)]
public class HeatConsequenceLibrary : ScriptableObject, IHeatConsequenceLibrary
{
	public HeatQualitativeConsequence[] Consequences;

	public IEnumerable<HeatQualitativeConsequence> GetConsequences()
	{
		return Consequences;
	}
}
