/*
 * Builds a click-to-choose avatar editor. For each of six parts, a template button is duplicated
 * once per sprite option, and clicking a button puts its sprite on that part's renderer. Randomise
 * instead picks one option per part directly.
 */
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	public class GridBasedAvatarCreator:MonoBehaviour
	{
		public AvatarPieceModel ChinModel;
		public AvatarPieceModel NoseModel;
		public AvatarPieceModel BrowModel;
		public AvatarPieceModel HairModel;
		public AvatarPieceModel HatModel;
		public AvatarPieceModel OutfitModel;

		public AvatarPieceData ChinSprite;
		public AvatarPieceData NoseSprite;
		public AvatarPieceData BrowSprite;
		public AvatarPieceData HairSprite;
		public AvatarPieceData HatSprite;
		public AvatarPieceData OutfitSprite;
		
		/// <summary>
		/// Caps the frame rate at 10 before building the six button sets.
		/// </summary>
		void Start()
		{
			InitSetup();

			LayoutButtons(ChinModel, ChinSprite);
			LayoutButtons(NoseModel, NoseSprite);
			LayoutButtons(BrowModel, BrowSprite);
			LayoutButtons(HairModel, HairSprite);
			LayoutButtons(HatModel, HatSprite);
			LayoutButtons(OutfitModel, OutfitSprite);
		}

		private void InitSetup()
		{
			Application.targetFrameRate = 10;	
		}

		/// <summary>
		/// Option 0 reuses the template button, and each further option clones it under the same
		/// parent. A null option keeps whatever sprite the clone copied from the template, so
		/// options [a, null, c] give buttons showing a, a and c. An empty Options array leaves the
		/// template unchanged and without a listener.
		/// </summary>
		private void LayoutButtons(AvatarPieceModel model, AvatarPieceData targetPiece)
		{
			for (int i = 0; i < targetPiece.Options.Length; i++)
			{
				if (i == 0)
				{
					if (targetPiece.Options[i] != null)
					{
						model.Sprite.sprite = targetPiece.Options[i];
					}

					model.SetupButton(targetPiece.Sprite);
				}
				else
				{
					AvatarPieceModel z = Instantiate(model, model.GetComponent<RectTransform>().parent);
					if (targetPiece.Options[i] != null)
					{
						z.Sprite.sprite = targetPiece.Options[i];
					}

					z.SetupButton(targetPiece.Sprite);
				}
			}
		}

		/// <summary>
		/// Each part needs at least one option, because Range excludes its upper bound and an empty
		/// array has no index 0 to read. A null option clears that part's sprite.
		/// </summary>
		public void Randomise()
		{
			ChinSprite.Sprite.sprite = ChinSprite.Options[Randomizer.Range(0, ChinSprite.Options.Count())];
			NoseSprite.Sprite.sprite = NoseSprite.Options[Randomizer.Range(0, NoseSprite.Options.Count())];
			BrowSprite.Sprite.sprite = BrowSprite.Options[Randomizer.Range(0, BrowSprite.Options.Count())];
			HairSprite.Sprite.sprite = HairSprite.Options[Randomizer.Range(0, HairSprite.Options.Count())];
			HatSprite.Sprite.sprite = HatSprite.Options[Randomizer.Range(0, HatSprite.Options.Count())];
			OutfitSprite.Sprite.sprite = OutfitSprite.Options[Randomizer.Range(0, OutfitSprite.Options.Count())];
		}
	}
}
