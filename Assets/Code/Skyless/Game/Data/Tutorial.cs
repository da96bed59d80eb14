/*
 * Tutorial asset with a header, text and trigger conditions, each tested by its own method.
 * OpenFor checks plain quality requirements, then rich ones, then that the character holds some
 * quality in each listed category. PanelTest needs every listed open panel stored and no listed
 * closed panel stored. The remaining check methods pass whenever their condition is left unset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.Enums;
using Newtonsoft.Json.Linq;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using static Skyless.Assets.Code.Skyless.Procgen.NodeZone;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "Tutorial", menuName = "Skyless Objects/Tutorials/New Tutorial", order = 12)]
	public class Tutorial : ScriptableObject, IRequiresQualities
	{
		[DisplayAsString]
		public int Id;
		[Space(10)]
		public string Header;
		[TextArea(4, 20)]
		public string Description;
		[Header("Trigger Conditions")]
		public List<EditableQualityRequirement> QualityRequirements;
		public List<PanelType> PanelsOpen;
		public List<PanelType> PanelsClosed;
		public List<Category> QualityCategories;

		public List<RichEditableQualityRequirement> RichQualityRequirements;
		public ETerrorEffect TerrorEffectRequirement;
		public bool OverheatingRequirement;
		public bool MustBeDocked;
		public bool MustBeUndocked;
		public string DockedAtRequirement;
		public bool ScoutFoundSomething;
		public bool FirstTimePortRequired;
		

		/// <summary>
		/// Gives an asset with no positive Id a non-negative id from a new Guid's hash and resets
		/// QualityRequirements, discarding any already set.
		/// </summary>
		private void Awake()
		{
			if (Id <= 0)
			{
				Id = Mathf.Abs(System.Guid.NewGuid().GetHashCode());

				QualityRequirements = new List<EditableQualityRequirement>();
			}
		}

		IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired
		{
			get { return this.QualityRequirements.Select(x => x.AsQRequirement()); }
		}

		/// <summary>
		/// Both mutators throw NotSupportedException, so requirements cannot be changed through the
		/// interface.
		/// </summary>
		public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
		{
			throw new System.NotSupportedException();
		}

		public void RemoveQualityRequired(Quality q)
		{
			throw new System.NotSupportedException();
		}

		public bool OpenFor(IPossessesQualities c)
		{
			var open = ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);

			// Rich requirements are built against this character and only checked when the plain
			// requirements pass.
			if (open && RichQualityRequirements.Count > 0)
			{
				var newReq = RichQualityRequirements.Select(x => x.AsQRequirement(c));
				open = newReq.OpenFor(c);
			}

			// For example, if QualityCategories lists Goods and the character has no Goods
			// quality, the result is false even when every requirement passes.
			if (open)
				foreach (var cat in QualityCategories)
					if (c.QualitiesPossessed.Count(x => x.AssociatedQuality.Category == cat) == 0) return false;

			return open;
		}

		/// <summary>
		/// True only when PanelsOpen is empty; PanelsClosed is not considered.
		/// </summary>
		public bool NoPanelTest()
		{
			if (PanelsOpen.Count > 0)
				return false;
			return true;
		}

		public bool PanelTest(IControllerService controllerService)
		{
			foreach (var open in this.PanelsOpen)
			{
				if (controllerService.PanelCurrentlyStored(open) == false) return false;
			}
			foreach (var open in this.PanelsClosed)
			{
				if (controllerService.PanelCurrentlyStored(open) == true) return false;
			}

			return true;
		}

		public bool TerrorCheck(ETerrorEffect terrorEffect)
		{
			// None means no terror requirement.
			if (TerrorEffectRequirement == ETerrorEffect.None) return true;

			return terrorEffect == TerrorEffectRequirement;
		}

		public bool OverheatCheck(bool overheating)
		{
			if (OverheatingRequirement == false) return true;

			return overheating;

		}

		public bool DockCheck(bool isDocked, string dockedAt)
		{
			// Passes when no dock condition is set, otherwise when any one set condition holds.
			// For example, MustBeDocked with a DockedAtRequirement passes when docked anywhere. An
			// empty DockedAtRequirement counts as unset.
			if (MustBeDocked == false && MustBeUndocked == false && DockedAtRequirement == string.Empty) return true;

			if (MustBeDocked && isDocked) return true;
			if (MustBeUndocked && isDocked == false) return true;
         if (dockedAt == DockedAtRequirement && DockedAtRequirement != string.Empty) return true;



			return false;
		}

		public bool ScoutCheck(int scoutedThings)
		{

			// When ScoutFoundSomething is set, at least one scouted thing is needed.
			if (ScoutFoundSomething == false) return true;

			return scoutedThings > 0;

		}

		public bool FirstTimePortCheck(bool firstTimePort)
		{

			// When FirstTimePortRequired is set, passes only on a first-time port.
			if (FirstTimePortRequired == false) return true;

			return firstTimePort;

		}
	}
}
