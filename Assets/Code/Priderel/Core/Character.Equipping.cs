namespace Priderel.Core
{
	/// <summary>
	/// The short forms of equipping that the officers' screen calls.
	/// </summary>
	public partial class Character
	{
		/// <summary>Equips the thing, keeping to its slot's area limitation</summary>
		public virtual Result.Result EquipThing(Quality qualityToEquip)
		{
			// false keeps the slot's LimitedToArea check in force.
			return EquipThing(qualityToEquip, false);
		}

		/// <summary>Unequips the thing and updates the enhancements it gave; exclusive things stay equipped</summary>
		public virtual Result.Result UnequipThing(Quality qualityToUnequip)
		{
			// updateEnhancements true, force false. Exclusive categories are refused, and the area
			// limitation always applies.
			return UnequipThing(qualityToUnequip, true, false);
		}
	}
}
