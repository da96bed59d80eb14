/*
 * Shows the summary step of character creation. Init hands the three choice presenters to the
 * character-creation presenter and stores a delegate that fills the origin, history and ambition
 * texts and the captain's name. That delegate runs again on Init, on activation and on Random.
 * HandleActivation also sets focus and headers and splits the bracketed ambition text into a plain
 * part and a styled part. UpdatePossessions finds the stat possessions in the branch and twist
 * results and passes each one to its display.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Candlelight.UI;
	using global::Priderel.Core.Provider;
	using global::Priderel.Presentation.PresentationData;
	using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
	using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
	using global::Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
	using global::Skyless.Assets.Code.Skyless.Game.Handlers;
	using TMPro;
	using UnityEngine;
	using Zenject;

	public class CharacterFinalPresenter : Presenter, ICharacterFinalPresenter
	{
		public CharacterChoicePresenter OriginChoice;
		public CharacterChoicePresenter AffiliationChoice;
		public CharacterChoicePresenter AmbitionChoice;

		/// <summary>
		/// These explicit interface properties read and write the public fields, so assigning
		/// through the interface replaces the field itself.
		/// </summary>
		CharacterChoicePresenter ICharacterFinalPresenter.OriginChoice
		{
			get => OriginChoice;
			set => OriginChoice = value;
		}

		CharacterChoicePresenter ICharacterFinalPresenter.AffiliationChoice
		{
			get => AffiliationChoice;
			set => AffiliationChoice = value;
		}

		CharacterChoicePresenter ICharacterFinalPresenter.AmbitionChoice
		{
			get => AmbitionChoice;
			set => AmbitionChoice = value;
		}

		public TextMeshProUGUI OriginTitle;
		public TextMeshProUGUI OriginDescription;
		public HyperText OriginDescriptive;
		public TextMeshProUGUI HistoryTitle;
		public TextMeshProUGUI HistoryDescription;
		public HyperText HistoryDescriptive;
		public TextMeshProUGUI AmbitionTitle;
		public TextMeshProUGUI AmbitionDescription;
		public HyperText AmbitionDescriptive;

		public HyperText CaptainsName;
		public StatusWithNumber Iron;
		public StatusWithNumber Hearts;
		public StatusWithNumber Mirrors;
		public StatusWithNumber Veils;
		public StatusWithNumber Affiliation;

		public RectTransform AvatarContainer;
		public RectTransform AvatarSizeContainer;

		[Inject] private IWellKnownQualityProvider _wellKnownQualityProvider = null;
		[Inject] private IRuntimeInputHandler      _runtimeInputHandler      = null;

		RectTransform ICharacterFinalPresenter.AvatarContainer => AvatarContainer;
		RectTransform ICharacterFinalPresenter.AvatarSizeContainer => AvatarSizeContainer;

		private ICharacterCreationPresenter _characterCreationPresenter;

		public CharacterFinalPresenter()
		{
		}

		public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterFinal";

		/// <summary>
		/// It receives nine targets; the ninth is CaptainsName. AmbitionDescriptive is not among
		/// them and is filled by HandleActivation instead.
		/// </summary>
		private ModestTree.Util.Action<TextMeshProUGUI, TextMeshProUGUI, HyperText, TextMeshProUGUI, TextMeshProUGUI, HyperText, TextMeshProUGUI, TextMeshProUGUI, HyperText> UpdateData;

		public void Init(ModestTree.Util.Action<TextMeshProUGUI, TextMeshProUGUI, HyperText, TextMeshProUGUI, TextMeshProUGUI, HyperText, TextMeshProUGUI, TextMeshProUGUI, HyperText> updateData, ICharacterCreationPresenter characterPres)
		{
			// Init must run before HandleActivation or Random, both of which call UpdateData and
			// use this stored presenter.
			_characterCreationPresenter = characterPres;
			_characterCreationPresenter.OriginChoice = OriginChoice;
			_characterCreationPresenter.AffiliationChoice = AffiliationChoice;
			_characterCreationPresenter.AmbitionChoice = AmbitionChoice;
			UpdateData = updateData;
			UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
		}

		public override void HandleActivation(UnityEngine.UI.Button randomBtn, ICharacterCreationPresenter charPres)
		{
			UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
			_runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
			_characterCreationPresenter.PanelDescription.text = "In summary...";
			_characterCreationPresenter.ToggleHeaders(true);

			// For example, "Seek fortune [in the deep]" becomes "Seek fortune
			// <style=\"descriptive\">in the deep</style>". Splitting on the opening tag gives
			// "Seek fortune " as the description and "in the deep</style>", with the tag put back
			// in front, as the descriptive text. With no bracket, the split yields one element, so
			// the description is unchanged and AmbitionDescriptive keeps its earlier text. Any
			// part after a second bracket is dropped.
			AmbitionDescription.text = AmbitionDescription.text.Replace("[", "<style=\"descriptive\">");
			AmbitionDescription.text = AmbitionDescription.text.Replace("]", "</style>");
			string[] tempString = AmbitionDescription.text.Split(new string[] { "<style=\"descriptive\">" },
			                                                     StringSplitOptions.None);
			if (tempString.Length > 0)
			{
				AmbitionDescription.text = tempString[0];
			}

			if (tempString.Length > 1)
			{
				AmbitionDescriptive.text = "<style=\"descriptive\">" + tempString[1];
			}
		}

		public void Random()
		{
			UpdateData(OriginTitle, OriginDescription, OriginDescriptive, HistoryTitle, HistoryDescription, HistoryDescriptive, AmbitionTitle, AmbitionDescription, CaptainsName);
		}

		public void UpdatePossessions(List<PossessionPresentation> branchResultPossessions, List<PossessionPresentation> twistResultPossessions)
		{
			// Branch results come before twist results, so when both hold the same Id,
			// FirstOrDefault picks the branch entry.
			var possessions = new List<PossessionPresentation>();
			possessions.AddRange(branchResultPossessions);
			possessions.AddRange(twistResultPossessions);
			var iron = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Iron().Id);
			// A stat display is only set up when a match is found; otherwise it keeps whatever it
			// showed before.
			if (iron != null)
			{
				Iron.Setup(iron);
			}

			var hearts = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Hearts().Id);
			if (hearts != null)
			{
				Hearts.Setup(hearts);
			}

			var veils = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Veils().Id);
			if (veils != null)
			{
				Veils.Setup(veils);
			}

			var mirrors = possessions.FirstOrDefault(x => x.Id == _wellKnownQualityProvider.Mirrors().Id);
			if (mirrors != null)
			{
				Mirrors.Setup(mirrors);
			}

			// Affiliation is matched by name rather than Id, using an ordinal, case-sensitive
			// Contains on "Affiliation".
			var affiliation = possessions.FirstOrDefault(x => x.Name.Contains("Affiliation"));
			if (affiliation != null)
			{
				Affiliation.Setup(affiliation);
			}
		}
	}
}
