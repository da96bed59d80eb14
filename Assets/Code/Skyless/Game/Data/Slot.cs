using Priderel.Core;
using Priderel.Interfaces.Enums;
using UnityEngine.Serialization;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public class Slot // Can't just go quality, because each instance may have different description.	
	{
		public SlotType Type { get; set; }
		public Category Category { get; set; }
		/// <summary>
		/// TryUnequip resets this to 0 when it clears EquippedItem.
		/// </summary>
		public int EquipmentQualityId { get; set; }
		public IEquipment EquippedItem { get; set; }
		/// <summary>
		/// Only active slots count for equipping and equipment lists.
		/// </summary>
		public bool Active { get; set; }
	}
}
