/*
 * Asset that maps equipment tiers to colours and turns a tier into a rich-text color opening tag.
 * The tier-to-hex dictionary is built on the first lookup and kept, so later edits to TierDatas do
 * not reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	[CreateAssetMenu(fileName = "TierColors", menuName = "Skyless Objects/Equipment/TierColors", order = 2)]
	public class TierColors : ScriptableObject, ITierColors
	{
		public List<TierData> TierDatas;

		private Dictionary<int, string> _tierColorDict;

		private Dictionary<int, string> GetColorDict()
		{
			if (_tierColorDict == null)
			{
				_tierColorDict = new Dictionary<int, string>();
				foreach (TierData data in TierDatas)
				{
					// Dictionary.Add throws if two entries share a Tier. Pure red is stored as
					// FF0000, without alpha.
					_tierColorDict.Add(data.Tier, ColorUtility.ToHtmlStringRGB(data.color));
				}
			}

			return _tierColorDict;
		}

		public string GetTagForTier(int tier)
		{
			Dictionary<int, string> colorDict = GetColorDict();
			// An unlisted tier yields "<color=#FF00FF>".
			string hexColor = "FF00FF"; // fallback pink

			if (colorDict.ContainsKey(tier))
			{
				hexColor = colorDict[tier];
			}

			return "<color=#" + hexColor + ">";
		}
	}

	[System.Serializable]
	public class TierData
	{
		public int Tier;
		public Color color;
	}
}
