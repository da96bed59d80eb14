using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;
namespace Skyless.Assets.Code.Skyless.Game.Player
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "Consequence", menuName = "Skyless Objects/HeatQualitativeConsequence", order = 20)]
	public class HeatQualitativeConsequence : ScriptableObject
	{
		public string Name;

		public QualityRequirement[] QualityRequirements;

		/// <summary>
		/// SingleStuckThruster shares ThrusterOff's value, so the two compare equal and serialise
		/// identically.
		/// </summary>
		public enum ManifestEffect { ThrusterOff, ThrusterOverdrive, PrimaryWeaponOff, SecondaryWeaponOff, SingleStuckThruster = ThrusterOff }

		//this is done this way because we can then manipulate multiple effects on the player (or activate them in sequence) while
		//having a neat interface to activate things elsewhere, rather than just a call to TurnOffWeapon
		public ManifestEffect Effect;
	}
}
