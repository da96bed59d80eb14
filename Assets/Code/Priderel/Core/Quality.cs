using System.Collections.Generic;
using System.Linq;
using Priderel.Core.ExtensionMethods;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core
{
	public class Quality : EntityWithName, ITagged
	{
		private string _tag;
		private List<AspectQPossession> _qualitiesPossessedList;
		private List<QEnhancement> _enhancements;

		/// <summary>
		/// New qualities are allowed on characters unless told otherwise.
		/// </summary>
		public Quality()
		{
			AllowedOn = QualityAllowedOn.Character;
		}

		public Quality(int id)
			: this()
		{
			Id = id;
		}

		public virtual string Description { get; set; }

		public virtual string Image { get; set; }

		public virtual string Tag
		{
			// Never null, so callers may compare or concatenate without checks.
			get { return _tag ?? string.Empty; }
			set { _tag = value; }
		}

		public virtual string CssClasses { get; set; }

		public virtual Category Category { get; set; }

		public virtual Nature Nature { get; set; }

		public virtual QualityAllowedOn AllowedOn { get; set; }

		/// <summary>
		/// Null means no cap; the relationship code treats it as int.MaxValue.
		/// </summary>
		public virtual int? Cap { get; set; }

		public virtual bool UsePyramidNumbers { get; set; }

		public virtual int PyramidNumberIncreaseLimit { get; set; }

		public virtual bool RelationshipCapable { get; set; }

		public virtual bool IsSlot { get; set; }

		public virtual Quality AssignToSlot { get; set; }

		/// <summary>
		/// Equippability has no flag of its own; it follows from AssignToSlot being set.
		/// </summary>
		public virtual bool IsEquippable
		{
			get { return AssignToSlot != null; }
		}

		public virtual Quality ParentQuality { get; set; }

		public virtual Quality SecondChanceQuality { get; set; }

		/// <summary>The event a player enters to use this thing</summary>
		public virtual Event UseEvent { get; set; }

		/// <summary>Where an equipped thing may be equipped; null for anywhere</summary>
		public virtual Area LimitedToArea { get; set; }

		/// <summary>Text saying where the thing can be had</summary>
		public virtual string AvailableAt { get; set; }

		/// <summary>Kept over to the next character of the lineage</summary>
		public virtual bool Persistent { get; set; }

		public virtual int Ordering { get; set; }

		/// <summary>The qualities this quality has in turn (a ship's Weight, say)</summary>
		public virtual List<AspectQPossession> QualitiesPossessedList
		{
			// Created on first read, so it is never null; assigning null just yields a fresh empty
			// list on the next read.
			get { return _qualitiesPossessedList ?? (_qualitiesPossessedList = new List<AspectQPossession>()); }
			set { _qualitiesPossessedList = value; }
		}

		/// <summary>What having this thing equipped adds to other qualities</summary>
		public virtual List<QEnhancement> Enhancements
		{
			get { return _enhancements ?? (_enhancements = new List<QEnhancement>()); }
			set { _enhancements = value; }
		}

		/// <summary>"+1 Watchful, -2 Nightmares", or null when it enhances nothing the player is shown (hidden qualities such as
		/// Occupied Hold are left out)</summary>
		public virtual string EnhancementsDescription
		{
			get
			{
				// Enhancements with no quality or a zero level are left out, as are those on
				// hidden qualities.
				var enhancements = Enhancements.Where(x => x.AssociatedQuality != null && x.Level != 0 && x.AssociatedQuality.Category != Category.Hidden).ToList();
				if (!enhancements.Any())
					return null;
				// Negative levels carry their own minus sign, so only positive ones get a "+".
				return string.Join(", ", enhancements.Select(x => (x.Level > 0 ? "+" : string.Empty) + x.Level + " " + x.AssociatedQuality.Name).ToArray());
			}
		}

		/// <summary>Level descriptions: "0|text~5|text" or JSON {"0":"text","5":"text"} (QualityDescriptionHelper)</summary>
		public virtual string LevelDescriptionText { get; set; }

		/// <summary>Texts shown when the quality changes to a level, same format as LevelDescriptionText</summary>
		public virtual string ChangeDescriptionText { get; set; }

		/// <summary>Images by level, same format as LevelDescriptionText</summary>
		public virtual string LevelImageText { get; set; }

		/// <summary>Named variables by level: {"name":{"0":"value"}} (QualityDescriptionHelper)</summary>
		public virtual string VariableDescriptionText { get; set; }

		public virtual IEnumerable<QualityLevelDescription> GetLevelDescriptions()
		{
			return QualityDescriptionHelper.GetLevelDescriptions<QualityLevelDescription>(LevelDescriptionText);
		}

		/// <returns>The description that applies at the level, or null when none does</returns>
		public virtual string GetDescriptionForLevel(int level)
		{
			var description = QualityDescriptionHelper.GetQualityDescription<QualityLevelDescription>(LevelDescriptionText, level);
			return description == null ? null : description.Description;
		}

		/// <returns>"level - description", or the level alone when none applies</returns>
		public virtual string QualityLevelDescription(int level)
		{
			var description = GetDescriptionForLevel(level);
			// Level 3 with the description "Curious" gives "3 - Curious".
			return string.IsNullOrEmpty(description) ? level.ToString() : level + " - " + description;
		}

		/// <returns>The level's description, else the level itself</returns>
		public virtual string GetDescriptionOrLevel(int level)
		{
			var description = GetDescriptionForLevel(level);
			return string.IsNullOrEmpty(description) ? level.ToString() : description;
		}

		/// <returns>" - description" for the level, or empty when the level has none</returns>
		public virtual string CircumstanceOrMinorLateralQualityLevelDescription(int level)
		{
			var description = GetDescriptionForLevel(level);
			return string.IsNullOrEmpty(description) ? string.Empty : " - " + description;
		}

		/// <returns>The description of the effective level a change left the possessor at</returns>
		public virtual string QualityChangeDescription(IQualityChangeMessage changeMessage)
		{
			// This includes EffectiveLevelModifier, while GetDescriptionForChange looks up
			// LevelAfter alone.
			return QualityLevelDescription(changeMessage.LevelAfter + changeMessage.EffectiveLevelModifier);
		}

		/// <returns>The change text written for the level reached, or null</returns>
		public virtual string GetDescriptionForChange(IQualityChangeMessage changeMessage)
		{
			var description = QualityDescriptionHelper.GetQualityDescription<QualityChangeDescription>(ChangeDescriptionText, changeMessage.LevelAfter);
			return description == null ? null : description.Description;
		}

		public virtual string GetImageForLevel(int level)
		{
			var image = QualityDescriptionHelper.GetQualityDescription<QualityLevelImage>(LevelImageText, level);
			// Falls back to the quality's own Image when no level image applies or it is empty.
			return image == null || string.IsNullOrEmpty(image.Description) ? Image : image.Description;
		}

		/// <summary>
		/// Brings Cap up to date for the possessor before a change; the cap is the content's own figure,
		/// so there is nothing to work out yet
		/// </summary>
		public virtual void RecalculateCap(IPossessesQualities ipq)
		{
		}

		/// <summary>A pyramid quality learns more from a challenge the harder it is for the possessor</summary>
		public virtual bool UsesDifficultyRewardScheme()
		{
			return UsePyramidNumbers;
		}

		/// <returns>"3 [q-name]Jade Fragments[/q-name]" (things counted in the plural), or the bare name for level 0</returns>
		public virtual string DescribeQuantity(int level)
		{
			// Level 0 always uses the bare name, never the plural, even for things.
			if (level == 0)
				return QName(NameWithoutColon());
			return level + " " + QName(NameForQuantity(level));
		}

		/// <returns>Like DescribeQuantity, with zeroWord ("no", "any") for level 0</returns>
		public virtual string DescribeThingQuantity(int level, string zeroWord)
		{
			// Here level 0 goes through NameForQuantity, so a thing reads in the plural: "no Jade
			// Fragments".
			if (level == 0)
				return zeroWord + " " + QName(NameForQuantity(level));
			return DescribeQuantity(level);
		}

		/// <returns>"3 x [q-name]Jade Fragments[/q-name]"</returns>
		public virtual string DescribeCostQuantity(int level)
		{
			return level + " x " + QName(NameForQuantity(level));
		}

		/// <returns>The name in the plural: "Memory" gives "Memories"; a name ending in s stays</returns>
		public virtual string Pluralize()
		{
			var name = NameWithoutColon();
			// Names ending in s stay as they are, so "Glass" does not become "Glasses".
			if (name.Length == 0 || name.EndsWith("s"))
				return name;
			if (name.EndsWith("x") || name.EndsWith("ch") || name.EndsWith("sh"))
				return name + "es";
			// Only a consonant before the y takes "ies": "Memory" becomes "Memories", but "Key"
			// becomes "Keys". The length check keeps name[Length - 2] in range.
			if (name.Length > 1 && name.EndsWith("y") && "aeiou".IndexOf(char.ToLowerInvariant(name[name.Length - 2])) < 0)
				return name.Substring(0, name.Length - 1) + "ies";
			return name + "s";
		}

		public virtual string GetVariableValueForLevel(string variableName, int level)
		{
			return QualityDescriptionHelper.GetVariableValue(VariableDescriptionText, variableName, level);
		}

		private string NameForQuantity(int level)
		{
			// Only things are pluralised, and at every level but 1, including 0 and negatives.
			return level != 1 && Nature == Nature.Thing ? Pluralize() : NameWithoutColon();
		}

		private string NameWithoutColon()
		{
			// A null Name counts as empty. A trailing colon and the spaces around it go: "Jade
			// Fragments: " gives "Jade Fragments".
			var name = (Name ?? string.Empty).TrimEnd();
			return name.EndsWith(":") ? name.Substring(0, name.Length - 1).TrimEnd() : name;
		}

		private static string QName(string name)
		{
			return "[q-name]" + name + "[/q-name]";
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
