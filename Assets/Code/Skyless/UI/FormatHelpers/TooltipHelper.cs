/*
 * Builds rich-text tooltip strings for a quality or for a possession's presentation data. Each
 * overload appends the description, weapon stats when the matching equipment is an Armament, a
 * coloured effects line that leaves out the occupied-hold enhancement, and the item's weight. When
 * equipment exists, its requirements and tier follow. Colour and bold use Unity rich-text tags,
 * and shared helpers keep both overloads' sections in the same order.
 */
using System.Linq;
using System.Text;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.FormatHelpers
{
    public class TooltipHelper : ITooltipHelper
    {
        readonly IEquipmentLibrary _equipmentLibrary;
        readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        readonly IQualityRepository _qualityRepository;
        readonly IStoryFormatter _storyFormatter;
        readonly ICharacterService _characterService;
        readonly ITierColors _tierColors;

        public TooltipHelper(IEquipmentLibrary equipmentLibrary, IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository, ICharacterService characterService, ITierColors tierColors)  
        {
            _tierColors = tierColors;
            _characterService = characterService;
            _equipmentLibrary = equipmentLibrary;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// Equipment is looked up by the quality's own id; when none is found, the weapon and
        /// requirement sections are skipped.
        /// </summary>
        public string GetTooltipDescription(Quality quality)
        {
            var builder = new StringBuilder();

            builder.Append(quality.Description);

            var associatedEquipment = _equipmentLibrary.GetByQualityId(quality.Id);
            Armament weapon = associatedEquipment as Armament;
            if(weapon != null)
            {
                AppendWeaponInfo(builder, weapon);
            }

            // Occupied hold is filtered out of the effects list; if nothing else remains, the
            // Effects heading is not written at all.
            var shownEnhancements = quality.Enhancements.Where(x => x.AssociatedQuality.Id != _wellKnownQualityProvider.OccupiedHold().Id).ToList();
            if (shownEnhancements.Any())
            {
                builder.Append("\n\n");
                // count tracks the entry being written so the separator goes only between entries:
                // with three effects, count goes 1, 2, 3 and " | " follows only the first two,
                // giving A | B | C.
                int count = 1;
                builder.Append("<b>Effects: </b>");
                foreach (var possession in shownEnhancements)
                {
                    builder.Append("<b>");
                    builder.Append("<color="+GetColorForEhancement(possession.Level)+">");

                    // Only positive levels get an explicit plus, since negatives already carry
                    // their minus and zero gets neither. For example, level 3 of max hold prints
                    // green "+3 Hold" and level -2 of max hull prints red "-2 Armour".
                    if (possession.Level > 0)
                    {
                        builder.Append("+");
                    }

                    builder.Append(possession.Level + " " + GetEnhancementName(possession.AssociatedQuality));
                    builder.Append("</color>");
                    builder.Append("</b>");
                    if (count != shownEnhancements.Count)
                    {
                        count++;
                        builder.Append(" | ");
                    }
                }
            }

            AppendWeight(builder, quality);
            if(associatedEquipment != null)
            {
                AppendEquipmentInfo(builder, associatedEquipment);
            }
            
            return builder.ToString();
        }

        /// <summary>
        /// Max hull and max hold are shown under fixed labels; every other quality uses its own
        /// Name.
        /// </summary>
        private string GetEnhancementName(Quality quality)
        {
            if(quality.Id == _wellKnownQualityProvider.MaxHull().Id)
            {
                return "Armour";
            }
            else if(quality.Id == _wellKnownQualityProvider.MaxHold().Id)
            {
                return "Hold";
            }
            else
            {
                return quality.Name;
            }
        }

        /// <summary>
        /// Same layout as the Quality overload, but enhancements arrive as key/value pairs of
        /// quality and level. Equipment is looked up by possession.Id, and weight is read from the
        /// repository quality found by QualityId, skipped when that lookup returns null.
        /// </summary>
        public string GetTooltipDescription(PossessionPresentation possession)
        {
            var builder = new StringBuilder();

            builder.Append(possession.Description);
            var associatedEquipment = _equipmentLibrary.GetByQualityId(possession.Id);
            Armament weapon = associatedEquipment as Armament;

            if (weapon != null)
            {
                AppendWeaponInfo(builder, weapon);
            }

            var shownEnhancements = possession.Enhancements.Where(x => x.Key.Id != _wellKnownQualityProvider.OccupiedHold().Id).ToList();
            if (shownEnhancements.Any())
            {
                builder.Append("\n\n");
                int count = 1;
                builder.Append("<b>Effects: </b>");
                foreach (var qAssoc in shownEnhancements)
                {
                    builder.Append("<b>");

                    builder.Append("<color=" +GetColorForEhancement(qAssoc.Value) + ">");

                    if (qAssoc.Value > 0)
                    {
                        builder.Append("+");
                    }
                    builder.Append(qAssoc.Value + " " + GetEnhancementName(qAssoc.Key));
                    builder.Append("</color>");
                    builder.Append("</b>");
                    if (count != shownEnhancements.Count)
                    {
                        count++;
                        builder.Append(" | ");
                    }
                }
            }

            Quality realQuality = _qualityRepository.Get(possession.QualityId);
            if (realQuality != null)
            {
                AppendWeight(builder, realQuality);
            }

            if (associatedEquipment != null)
            {
                AppendEquipmentInfo(builder, associatedEquipment);
            }
            
            return builder.ToString();
        }

        /// <summary>
        /// Negative values are red and zero or above green; both strings are hex RGBA with full
        /// alpha.
        /// </summary>
        public string GetColorForEhancement(int value)
        {
            if (value < 0)
            {
                return "#FF4444FF";
            }
            else
            {
                return "#83d978FF";
            }
        }

        /// <summary>
        /// Inserts a space before each capital letter not already preceded by a space, keeping the
        /// first character as is: "MaxHull" becomes "Max Hull", and a run of capitals such as "HP"
        /// becomes "H P". A capacity of twice the input length covers the worst case.
        /// </summary>
        private string AddSpaceIfCapitalSeparated(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            StringBuilder newText = new StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]) && text[i - 1] != ' ')
                    newText.Append(' ');
                newText.Append(text[i]);
            }
            return newText.ToString();
        }

        private void AppendWeight(StringBuilder sb, Quality quality)
        {
            // Only the first weight entry is used, and the line is omitted when the quality has
            // none.
            var weightPossessed = quality.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == _wellKnownQualityProvider.Weight());
            if (weightPossessed != null)
            {
                sb.Append("\n\n");
                sb.Append("Weight: " + weightPossessed.EffectiveLevel);
            }
        }

        private void AppendWeaponInfo(StringBuilder sb, Armament weapon)
        {
            sb.Append("\n\n");
            sb.Append("<b>");
            // Damage is per projectile, so it is multiplied out: 10 damage with 3 projectiles
            // shows 30. Blast damage appears only when positive.
            sb.Append("Damage: " + weapon.Damage * weapon.NumberOfProjectiles);

            if(weapon.BlastDamage > 0)
            {
                sb.Append("\n");
                sb.Append("Blast Damage: " + weapon.BlastDamage);
            }

            sb.Append("\n");
            sb.Append("Range: " + weapon.MaximumRange);
            sb.Append("\n");
            sb.Append("Heat: " + weapon.HeatIncrease);
            sb.Append("</b>");
        }

        /// <summary>
        /// Writes one Requires line per required quality, all green when OpenFor accepts the
        /// current character and all red otherwise, with names taken from the repository by id. The
        /// tier line always follows, even when there are no requirements.
        /// </summary>
        private void AppendEquipmentInfo(StringBuilder sb, IEquipment associatedEquipment)
        {
            sb.Append("\n");
            sb.Append("\n");
            if (associatedEquipment.QualitiesRequired.Any())
            {
                var colorTag = "#FA2827";
               
                if (associatedEquipment.OpenFor(_characterService.CurrentCharacter))
                {
                    colorTag = "#A7FDA2";
                }
                associatedEquipment.QualitiesRequired.ForEach(x =>
                {
                    sb.Append("<b>Requires: </b><color=" + colorTag + ">" + _qualityRepository.Get(x.AssociatedQuality.Id).Name + " at " + x.MinLevel + "+</color>\n");
                });
            }
            // The tier text sits between the tag returned by ITierColors and a closing color tag.
            sb.Append(_tierColors.GetTagForTier(associatedEquipment.EquipmentTier) + "Tier " + associatedEquipment.EquipmentTier + "</color>");
        }
    }
}
